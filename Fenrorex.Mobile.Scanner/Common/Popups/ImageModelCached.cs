/*
 * Holds one carousel photo as base64 text, with a name and an identifier, and raises change
 * notifications so a bound view refreshes. Only Name, Base64Data, IsLoaded and
 * UniqueImageIdentifier reach the JSON cache; FillData copies the first three of these from
 * another instance.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class ImageModelCached : Observable
    {
        public ImageModelCached()
        {
        }

        /// <summary>
        /// Used as the cache file name, so it depends on the identifier's ToString.
        /// </summary>
        [JsonIgnore]
        public string Id => UniqueImageIdentifier.ToString();

        /// <summary>
        /// Runtime-only handle on a load in progress; it is excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public Task<bool> LoaderTask { get; set; }

        private bool isLoaded;

        public bool IsLoaded
        {
            get
            {
                return isLoaded;
            }
            set
            {
                SetProperty(ref isLoaded, value);
            }
        }

        private IUniqueImageIdentifier uniqueImageIdentifier;

        public IUniqueImageIdentifier UniqueImageIdentifier
        {
            get
            {
                return uniqueImageIdentifier;
            }
            set
            {
                SetProperty(ref uniqueImageIdentifier, value);
            }
        }

        private string base64Data;
        public string Base64Data
        {
            get
            {
                return base64Data;
            }
            set
            {
                SetProperty(ref base64Data, value);
                // Source is computed from Base64Data, so it is notified whenever the data changes.
                OnPropertyChanged("Source");
            }
        }

        [JsonIgnore]
        public ImageSource Source
        {
            get
            {
                if (!string.IsNullOrEmpty(Base64Data))
                {
                    // The bytes are decoded again each time the stream factory is called; null is
                    // returned when there is no data.
                    return ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(base64Data)));
                }

                return null;
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty(ref name, value);
            }
        }

        /// <summary>
        /// UniqueImageIdentifier is not copied, so the target keeps its own identity.
        /// </summary>
        public void FillData(ImageModelCached imageModelCached)
        {
            Name = imageModelCached.Name;
            Base64Data = imageModelCached.Base64Data;
            IsLoaded = imageModelCached.IsLoaded;
        }
    }

}
