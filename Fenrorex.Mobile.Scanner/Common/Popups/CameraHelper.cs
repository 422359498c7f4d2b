/*
 * Takes a photo with the device camera and opens a preview popup that is handed the caller's
 * callback for the accepted picture. The front and rear helpers build identical options that
 * differ only in the camera, then delegate to TakePicture. TakePicture returns quietly when there
 * is no camera or no photo is taken. It throws a localized message when the camera and storage
 * permissions are not granted. Otherwise it keeps only the photo's file path and pushes
 * CameraPopup with a view model holding the title, path and callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class CameraHelper
    {
        /// <summary>
        /// Used with PhotoSize.MaxWidthHeight, this caps the longer side of the photo while keeping
        /// its aspect ratio. For example, a 4000x3000 capture becomes 3200x2400.
        /// </summary>
        public static readonly int MaxPictureWidthHeight = 3200;
        public static readonly string PictureName = "Picture";

        public string Title => Loc.ByKeyDefault("Kamera", "Kamera");
        public string PermissionDeniedToTakePhoto => Loc.ByKeyDefault("AplikacjaNieMaUprawnienDoKorzystaniaZFunkcjiAparatuCoUniemozliwiaWykonywanieZdjec", "Aplikacja nie ma uprawnień do korzystania z funkcji aparatu co uniemożliwia wykonywanie zdjęć");

        /// <summary>
        /// Zrób zdjęcie aparatem tylnim, i callback wykona się po zatwierdzeniu zdjęcia
        /// </summary>
        /// <param name="callbackOnAccept"></param>
        /// <returns></returns>
        public async Task TakePictureWithRearCamera(Func<byte[], Task> callbackOnAccept)
        {
            var options = new StoreCameraMediaOptions
            {
                DefaultCamera = CameraDevice.Rear,
                MaxWidthHeight = MaxPictureWidthHeight,
                PhotoSize = PhotoSize.MaxWidthHeight,
                Name = PictureName
            };
            await TakePicture(options, callbackOnAccept);
        }

        /// <summary>
        /// Zrób zdjęcie aparatem przednim, i callback wykona się po zatwierdzeniu zdjęcia
        /// </summary>
        /// <param name="callbackOnAccept"></param>
        /// <returns></returns>
        public async Task TakePictureWithFrontCamera(Func<byte[], Task> callbackOnAccept)
        {
            var options = new StoreCameraMediaOptions
            {
                DefaultCamera = CameraDevice.Front,
                MaxWidthHeight = MaxPictureWidthHeight,
                PhotoSize = PhotoSize.MaxWidthHeight,
                Name = PictureName
            };
            await TakePicture(options, callbackOnAccept);
        }

        /// <summary>
        /// Zrób zdjęcie, i callback wykona się po zatwierdzeniu zdjęcia
        /// </summary>
        /// <param name="cameraOptions"></param>
        /// <param name="callbackOnAccept"></param>
        /// <returns></returns>
        public async Task TakePicture(StoreCameraMediaOptions cameraOptions, Func<byte[], Task> callbackOnAccept)
        {
            // Without a camera, the method returns without throwing and without invoking the
            // callback.
            if (!CrossMedia.Current.IsCameraAvailable)
                return;

            // Request Other related permits
            if (!await Device.RequestPermission(new List<Permission>
            {
                Permission.Camera,
                Permission.Storage
            }))
            {
                // The exception text is the localized permission message, so callers must catch it
                // to show it.
                throw new Exception(PermissionDeniedToTakePhoto);
            }

            var photo = await CrossMedia.Current.TakePhotoAsync(cameraOptions);
            // TakePhotoAsync yields null when the user leaves the camera without taking a photo.
            // In that case no popup is shown.
            if (photo == null)
                return;

            // The path is read before the media file is disposed, because the popup loads the
            // image from this path afterwards.
            string photoPath = photo.Path;
            photo.Dispose();

            // The callback is not called here. It is stored on CameraPopupViewModel, and only the
            // popup decides when the picture counts as accepted.
            await PopupNavigation.Instance.PushAsync(
                new CameraPopup
                {
                    BindingContext = new CameraPopupViewModel
                    {
                        Title = Title,
                        ImgPath = photoPath,
                        CallbackOnAccept = callbackOnAccept
                    }
                }, Fenrorex.Mobile.Common.Settings.WithAnimatePage);
        }
    }
}
