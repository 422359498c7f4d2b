using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Common.Mvvm.Commands;
using Fenrorex.Mobile.Scanner.Common;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// Camera barcode reading on the ScannerPage; the caller's ScanningFinish gets the code (or null
    /// when the user goes back) and closes the page itself.
    /// </summary>
    public class ScannerViewModel : BaseScannerViewModel
    {
        public string LabelTitle => Loc.ByKeyDefault("SkanowanieKodu", "Skanowanie kodu");

        public Func<string, Task> ScanningFinish { get; set; }

        private bool isAnalyzing = true;
        public bool IsAnalyzing { get => isAnalyzing; set => SetProperty(ref isAnalyzing, value); }

        private bool isTorchOn;
        public bool IsTorchOn { get => isTorchOn; set => SetProperty(ref isTorchOn, value); }

        private CommandAsync scanResultCommand;
        public ICommand ScanResultCommand => scanResultCommand ?? (scanResultCommand = new CommandAsync(ScanResultProc));

        private CommandAsync flashCommand;
        public ICommand FlashCommand => flashCommand ?? (flashCommand = new CommandAsync(FlashProc));

        private async Task ScanResultProc(object result)
        {
            // Only the first code read is used; the back button sends no result.
            if (!IsAnalyzing)
                return;

            IsAnalyzing = false;
            var text = (result as ZXing.Result)?.Text;
            if (!string.IsNullOrEmpty(text))
                SoundHelper.Play(SoundType.SuccessScanByCamera);

            if (ScanningFinish != null)
                await ScanningFinish(text);
        }

        private Task FlashProc()
        {
            IsTorchOn = !IsTorchOn;
            return Task.CompletedTask;
        }
    }
}
