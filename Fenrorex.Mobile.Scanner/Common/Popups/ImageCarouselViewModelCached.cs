/*
 * Backs a popup image carousel that loads photos on demand and keeps each one as a JSON file in
 * the app's isolated storage, inside a folder named after the module. The constructor fills
 * ImageList with placeholders that carry only identifiers. When the popup appears or the position
 * changes, PositionSelectedProc loads the shown photo and starts a background load of the next
 * one. GetCachedImage tries the stored file first; when that file is missing, stale or unreadable,
 * it asks callbackToGetImage and rewrites the file. Deleting asks for confirmation and calls
 * callbackToDeleteImage, then drops the item, or closes the popup when it was the last one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.ViewModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class ImageCarouselViewModelCached : BaseScannerViewModel
    {
        /// <summary>
        /// How many photos after the selected one are preloaded; 1 means the selected position plus
        /// the next one.
        /// </summary>
        private const int numberOfNextImageToCache = 1;
        private readonly IIsolatedStorageFile store = Xamarin.Forms.Device.PlatformServices.GetUserStoreForApplication();

        private readonly Func<IUniqueImageIdentifier, Task<ImageModelCached>> callbackToGetImage;
        private readonly Func<IUniqueImageIdentifier, Task<bool>> callbackToDeleteImage;

        /// <summary>
        /// Storage folder holding this carousel's cache files; each file inside it is named by the
        /// image's Id.
        /// </summary>
        private readonly string cacheNameModule;

        /// <summary>
        /// Maximum age of a cache file, measured from its last write time; the constructor argument
        /// overrides this one-day default.
        /// </summary>
        private TimeSpan cacheValidity = TimeSpan.FromDays(1);

        public ImageCarouselViewModelCached(IEnumerable<IUniqueImageIdentifier> imageListIds, string moduleName,
            Func<IUniqueImageIdentifier, Task<ImageModelCached>> callbackToGetImage,
            Func<IUniqueImageIdentifier, Task<bool>> callbackToDeleteImage,
            TimeSpan? cacheValidity = null)
        {
            if (cacheValidity.HasValue)
            {
                this.cacheValidity = cacheValidity.Value;
            }

            this.callbackToGetImage = callbackToGetImage;
            this.callbackToDeleteImage = callbackToDeleteImage;
            this.cacheNameModule = moduleName;
            ImageList = new ObservableCollection<ImageModelCached>();
            // The module folder has to exist before any cache file is opened or created inside it.
            if (!store.GetDirectoryExistsAsync(cacheNameModule).Result)
            {
                store.CreateDirectoryAsync(cacheNameModule).Wait();
            }

            // Items start with only an identifier; their image data is filled in later by
            // PositionSelectedProc.
            imageListIds.ForEach(imageId =>
            {
                ImageList.Add(new ImageModelCached { UniqueImageIdentifier = imageId});
            });
        }

        public string LabelDelete => Loc.ByKeyDefault("UsunZdjecie", "Usuń zdjęcie") + FunctionKey(Keys.StartRecord);
        public string LabelCancel => Loc.ByKeyDefault("Zamknij", "Zamknij") + FunctionKey(Keys.Exit);
        public string LabelQuestionDelete => Loc.ByKeyDefault("CzyNaPewnoChceszUsunacToZdjecie", "Czy na pewno chcesz usunąć to zdjęcie") + "?";

        private CommandAsync<PopupPage> appearingCommand;
        public ICommand AppearingCommand =>
            appearingCommand ?? (appearingCommand = new CommandAsync<PopupPage>(AppearingProc, CanExecute));

        private CommandAsync cancelCommand;
        public ICommand CancelCommand => 
            cancelCommand ?? (cancelCommand = new CommandAsync(CancelProc, CanExecute));

        private CommandAsync deleteCommand;
        public ICommand DeleteCommand =>
            deleteCommand ?? (deleteCommand = new CommandAsync(DeleteFoto, DeleteFotoCanExecute));

        private CommandAsync positionSelectedCommand;
        public ICommand PositionSelectedCommand =>
            positionSelectedCommand ?? (positionSelectedCommand = new CommandAsync(PositionSelectedProc, CanExecute));

        private bool DeleteFotoCanExecute()
        {
            // Guards both deletion paths, so the index DeleteFotoCallBack reads points at an
            // existing item at the time of the check.
            return IsNotBusy && SelectedPhotoIndex >= 0 && SelectedPhotoIndex < ImageList.Count;
        }

        private int selectedPhotoIndex;
        public int SelectedPhotoIndex
        {
            get => selectedPhotoIndex;
            set
            {
                selectedPhotoIndex = value;
                SetProperty(ref this.selectedPhotoIndex, value);
            }
        }

        public ObservableCollection<ImageModelCached> ImageList { get; private set; }

        /// <summary>
        /// The carousel opens at its first position without a PositionSelected event, so the
        /// photo shown (and the next one) is loaded here as a swipe loads it.
        /// </summary>
        private async Task AppearingProc(PopupPage page)
        {
            await PositionSelectedProc();
        }

        private async Task PositionSelectedProc()
        {
            if (SelectedPhotoIndex < 0)
            {
                return;
            }

            // Clamped to the last index: with 4 photos and SelectedPhotoIndex 3, the value 4
            // becomes 3 and only one photo is handled; with 10 photos, positions 3 and 4 are
            // handled.
            var maxPositionToLoad = SelectedPhotoIndex + numberOfNextImageToCache;
            if (ImageList.Count <= maxPositionToLoad)
            {
                maxPositionToLoad = ImageList.Count - 1;
            }

            for (var positionToLoad = SelectedPhotoIndex; positionToLoad <= maxPositionToLoad; positionToLoad++)
            {
                var imageModelCached = ImageList[positionToLoad];

                if (!imageModelCached.IsLoaded)
                {
                    // Only the selected photo is awaited and shown as busy; later positions just
                    // get a LoaderTask started, without awaiting it.
                    if (positionToLoad == SelectedPhotoIndex)
                    {
                        IsBusy = true;
                        bool loaded;
                        try
                        {
                            // A prefetch started on an earlier swipe is awaited instead of
                            // starting a second load of the same item.
                            loaded = imageModelCached.LoaderTask != null && !imageModelCached.LoaderTask.IsCompleted ?
                                await imageModelCached.LoaderTask :
                                await GetCachedImage(imageModelCached);
                        }
                        finally
                        {
                            IsBusy = false;
                        }

                        if (loaded)
                        {
                            // On success the loop moves on, so the next photo can be prefetched.
                            continue;
                        }

                        // A selected photo that neither the cache nor the callback could supply
                        // goes straight to the delete callback, with no question shown. Loading
                        // then stops, because the list may have changed.
                        if (!DeleteFotoCanExecute())
                        {
                            break;
                        }

                        await DeleteFotoCallBack(CallBackTypes.Ok);
                        break;
                    }
                    imageModelCached.LoaderTask = GetCachedImage(imageModelCached);
                }
                else
                {
                    // Already loaded items drop any finished task reference.
                    imageModelCached.LoaderTask = null;
                }
            }
        }

        private async Task<bool> GetHasLocallyCachedCopyAsync(string key)
        {
            DateTime? lastWriteTime = null;

            var path = Path.Combine(cacheNameModule, key);
            if (await store.GetFileExistsAsync(path).ConfigureAwait(false))
            {
                var lastWriteTimeOffset = await store.GetLastWriteTimeAsync(path).ConfigureAwait(false);
                lastWriteTime = lastWriteTimeOffset.UtcDateTime;
            }
            // Fresh only if the file exists and is younger than cacheValidity: with the one-day
            // default, a file written 30 hours ago fails this test and the image is fetched again.
            return lastWriteTime != null && DateTime.UtcNow - lastWriteTime < cacheValidity;
        }

        private async Task<bool> GetCachedImage(ImageModelCached imageModelCached)
        {
            Stream imageModelCachedStream = null;
            bool getImage = false;

            // Id is the identifier's ToString, so an equal identifier maps to the same file.
            if (await GetHasLocallyCachedCopyAsync(imageModelCached.Id))
            {
                try
                {
                    imageModelCachedStream = await store.OpenFileAsync(Path.Combine(cacheNameModule, imageModelCached.Id), FileMode.Open, FileAccess.Read).ConfigureAwait(false);
                    if (imageModelCachedStream != null && imageModelCachedStream.CanRead)
                    {
                        using (var reader = new StreamReader(imageModelCachedStream))
                        {
                            var imageModelCachedFromFileSerialized = reader.ReadToEnd();
                            // The stored JSON was written after IsLoaded was set to true, so
                            // FillData also marks this item loaded. TypeNameHandling.All matches
                            // the writer and records concrete type names, which the
                            // interface-typed UniqueImageIdentifier needs in order to be read
                            // back.
                            imageModelCached.FillData(
                                JsonConvert.DeserializeObject<ImageModelCached>(
                                    imageModelCachedFromFileSerialized,
                                    new JsonSerializerSettings()
                                    {
                                        TypeNameHandling = TypeNameHandling.All
                                    }));
                            getImage = true;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any read or parse failure leaves getImage false, so the code below falls
                    // back to the callback.
                    if (imageModelCachedStream != null)
                    {
                        imageModelCachedStream.Dispose();
                        imageModelCachedStream = null;
                    }
                }
            }


            // Reached on a missing file, a stale file or a failed read; a null result from the
            // callback leaves the item unloaded and returns false.
            if (!getImage && callbackToGetImage != null)
            {
                var imageModelLoaded = await callbackToGetImage(imageModelCached.UniqueImageIdentifier);

                if (imageModelLoaded != null)
                {
                    imageModelCached.FillData(imageModelLoaded);
                    imageModelCached.IsLoaded = true;

                    // Serialized after IsLoaded is set, so a later cache read restores the loaded
                    // state; Id, LoaderTask and Source are JsonIgnore and are not stored.
                    var imageModelCachedSerialized = JsonConvert.SerializeObject(imageModelCached, new JsonSerializerSettings()
                    {
                        TypeNameHandling = TypeNameHandling.All
                    });
                    // FileMode.Create replaces an older copy, which resets its last write time and
                    // so restarts the validity period.
                    using (var writer = new StreamWriter(await store.OpenFileAsync(Path.Combine(cacheNameModule, imageModelCached.Id), FileMode.Create, FileAccess.Write).ConfigureAwait(false)))
                    {
                        writer.Write(imageModelCachedSerialized);
                    }

                    getImage = true;
                }
            }

            return getImage;
        }

        protected virtual async Task CancelProc()
        {
            // Checked here as well, because OnKeyPress calls this method directly rather than
            // through the command.
            if (!CanExecute())
            {
                return;
            }

            IsBusy = true;
            await PopupNavigation.Instance.PopAsync(Settings.WithAnimatePage);
            IsBusy = false;
        }

        public async Task DeleteFoto()
        {
            // OnKeyPress calls this method directly, so the busy and range check is repeated here.
            if (!DeleteFotoCanExecute())
            {
                return;
            }

            await MessageBox.Show(LabelQuestion, LabelQuestionDelete, MessageBoxTypes.Question, DeleteFotoCallBack);
        }

        private async Task DeleteFotoCallBack(CallBackTypes callBack)
        {
            if (callBack == CallBackTypes.Ok)
            {
                IsBusy = true;

                // Nothing is removed unless the delete callback reports success.
                if (callbackToDeleteImage != null && await callbackToDeleteImage(ImageList[SelectedPhotoIndex]?.UniqueImageIdentifier))
                {
                    // Removing the last photo would leave an empty carousel, so the popup is
                    // closed instead.
                    if (ImageList.Count <= 1)
                    {
                        IsBusy = false;
                        await this.CancelProc();
                    }
                    else
                    {
                        ImageList.RemoveAt(SelectedPhotoIndex);
                    }
                }

                IsBusy = false;
            }
        }

        protected override async Task OnKeyPress(KeyFenrorexEventArgs e)
        {
            // Function keys mirror the buttons: StartRecord deletes and Exit closes, matching the
            // keys appended to LabelDelete and LabelCancel; the base handler runs in every case.
            if (!Config.DisabledFunctionKeys)
            {
                if (e.Key == Keys.StartRecord)
                {
                    await this.DeleteFoto();
                }
                else if (e.Key == Keys.Exit)
                {
                    await this.CancelProc();
                }
            }

            await base.OnKeyPress(e);
        }
    }
}
