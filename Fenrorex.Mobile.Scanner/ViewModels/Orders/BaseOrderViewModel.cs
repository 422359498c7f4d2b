/*
 * Shared base for the order screens. It holds the order code, the event-log helper, and a printer
 * manager and camera helper created for every instance. It also holds the verification flag that a
 * new code hides. GetPhotoProc asks the panel's order-images API for the photo ids of an order and
 * opens an ImageCarousel popup whose view model receives GetImage and DeleteImage. Failures are
 * written to the event log and usually shown in a message box; GetImage reports failure as null
 * and DeleteImage as false.
 */
using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Services;
using Fenrorex.Mobile.Common.Services.Api;
using Fenrorex.Mobile.Common.Services.Models;
using Fenrorex.Mobile.Common.Services.Models.OrdersImages;
using Fenrorex.Mobile.Scanner.Common;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    /// <summary>
    /// Base of the order screens: the scanned order code, the shared services and browsing the
    /// photos attached to the order in the panel.
    /// </summary>
    public class BaseOrderViewModel : BaseScannerViewModel
    {
        protected IEventLogSqlHelper eventHelper;
        /// <summary>
        /// Created per instance in the constructor, not shared between screens.
        /// </summary>
        protected PrinterManager printerManager;
        protected CameraHelper cameraHelper;

        string orderId = string.Empty;
        bool isVerificationInfoVisible;

        public string LabelNoPhotos => Loc.ByKeyDefault("BrakZdjecDlaTegoZamowienia", "Brak zdjęć dla tego zamówienia") + ".";

        public string OrderId
        {
            get => orderId;
            set
            {
                SetProperty(ref orderId, value);
                // A new code hides the result of the previous order; clearing the code keeps it.
                if (!string.IsNullOrEmpty(value))
                    IsVerificationInfoVisible = false;
            }
        }

        public bool IsVerificationInfoVisible
        {
            get => isVerificationInfoVisible;
            set => SetProperty(ref isVerificationInfoVisible, value);
        }

        public BaseOrderViewModel() : this(DependencyService.Get<IConfig>(), DependencyService.Get<IEventLogSqlHelper>())
        {
        }

        /// <summary>
        /// Every API call below builds its Session from Config.User, Password and PanelName at call
        /// time, so later changes to Config take effect on the next call.
        /// </summary>
        public BaseOrderViewModel(IConfig config, IEventLogSqlHelper eventLogSqlHelper)
        {
            Config = config;
            eventHelper = eventLogSqlHelper;
            printerManager = new PrinterManager();
            cameraHelper = new CameraHelper();
        }

        /// <summary>
        /// Mirrors the busy state of the order helper on this screen.
        /// </summary>
        protected void SetIsBusy(bool isBusy)
        {
            IsBusy = isBusy;
        }

        /// <summary>
        /// The default reaction to a callback of the order helper only clears the busy flag;
        /// derived screens may override it to act on callBack.
        /// </summary>
        protected virtual Task ChangeOrderIdCallBack(CallBackTypes callBack)
        {
            IsBusy = false;
            return Task.CompletedTask;
        }

        protected virtual bool CanExecuteGetPhoto()
        {
            // Photos need an order code, so with OrderId empty or the screen busy the photo
            // command is disabled.
            return IsNotBusy && !string.IsNullOrEmpty(OrderId);
        }

        /// <summary>
        /// Opens the photo carousel with the photos of the order; the photos themselves are fetched
        /// one by one while browsing.
        /// </summary>
        protected async Task GetPhotoProc(string orderNr)
        {
            // Checked again here because the method is protected and can be called directly, not
            // only through a command.
            if (!CanExecuteGetPhoto())
                return;

            try
            {
                IsBusy = true;

                var api = new OrdersImagesApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
                // int.Parse throws for a non-numeric order number, which ends in the catch below
                // like a connection failure.
                var response = await api.GetIds(new GetIdsRequest
                {
                    @params = new GetIdsParams { orderSerialNumber = int.Parse(orderNr) }
                });

                // faultCode is read through ?., so a missing errors object gives null > 0, which
                // is false, and the response counts as success.
                if (response.errors?.faultCode > 0)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors.faultString + " - " + OrderId, true);
                    await MessageBox.Show(LabelError, response.errors.faultString ?? "", MessageBoxTypes.Error);
                }
                else if (response.result?.images == null || !response.result.images.Any())
                {
                    await MessageBox.Show(LabelInformation, LabelNoPhotos, MessageBoxTypes.Information);
                }
                else
                {
                    // Only ids are fetched at this point. Each UniqueImageIdentifier pairs the
                    // order number with one image id, and the carousel later passes it to GetImage
                    // or DeleteImage.
                    await PopupNavigation.Instance.PushAsync(new ImageCarousel
                    {
                        BindingContext = new ImageCarouselViewModelCached(
                            response.result.images.Select(image => (IUniqueImageIdentifier)new UniqueImageIdentifier { OrderId = orderNr, ImageId = image.id }),
                            "orders", GetImage, DeleteImage)
                    }, Settings.WithAnimatePage);
                }
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }
            finally
            {
                // Cleared in finally, so the error boxes and a successfully opened carousel both
                // leave the screen usable.
                IsBusy = false;
            }
        }

        async Task<ImageModelCached> GetImage(IUniqueImageIdentifier imageIdentifier)
        {
            // The cast holds because GetPhotoProc hands only UniqueImageIdentifier instances to
            // the carousel.
            var identifier = (UniqueImageIdentifier)imageIdentifier;
            try
            {
                var api = new OrdersImagesApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
                var response = await api.Get(new GetRequest
                {
                    @params = new GetParams { orderSerialNumber = int.Parse(identifier.OrderId), imageId = identifier.ImageId }
                });

                // A missing image counts as a failure just like an API fault. In that case errors
                // may be null, and the logged text then begins with " - ".
                if (response.errors?.faultCode > 0 || response.result?.image == null)
                {
                    await eventHelper.AddEvent(EventCode.scanner_app_warning, response.errors?.faultString + " - " + identifier, true);
                    // null is the failure result, and unlike DeleteImage nothing is shown to the
                    // user.
                    return null;
                }

                return new ImageModelCached { Name = response.result.image.name, Base64Data = response.result.image.base64 };
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                return null;
            }
        }

        async Task<bool> DeleteImage(IUniqueImageIdentifier imageIdentifier)
        {
            var identifier = (UniqueImageIdentifier)imageIdentifier;
            try
            {
                var api = new OrdersImagesApi(new Session(Config.User, Config.Password, Config.PanelName, 60));
                var response = await api.Delete(new DeleteRequest
                {
                    @params = new DeleteParams
                    {
                        order = new DeleteOrder { orderSerialNumber = int.Parse(identifier.OrderId) },
                        images = new List<DeleteImages> { new DeleteImages { id = identifier.ImageId } }
                    }
                });

                // A top-level fault wins; otherwise the first image entry with a faultCode above
                // zero supplies the error. Example: errors.faultCode 0 with images [no errors,
                // faultCode 3] gives the second entry's error. Null results or images give null,
                // and the delete counts as done.
                Error error = response.errors?.faultCode > 0
                    ? response.errors
                    : response.results?.images?.FirstOrDefault(image => image.errors?.faultCode > 0)?.errors;

                if (error == null)
                    return true;

                await eventHelper.AddEvent(EventCode.scanner_app_warning, error.faultString + " - " + identifier, true);
                await MessageBox.Show(LabelError, error.faultString ?? "", MessageBoxTypes.Error);
            }
            catch (Exception ex)
            {
                await eventHelper.AddEvent(EventCode.scanner_app_error, ex.InnerException?.Message ?? ex.Message, true);
                await MessageBox.Show(LabelConnectionError, ex.InnerException?.Message ?? ex.Message, MessageBoxTypes.Error);
            }
            return false;
        }
    }
}
