/*
 * Drives the returns jobs from end to end. Each test signs in and opens the returns page through
 * OpenReturns, which closes the help popup if one appears. It then sets fields on the view model
 * on the UI thread, taps its commands and waits for its flags, and at the end reads the host's
 * Store under its lock. CloseError reads and closes an expected error, so a test can go on after a
 * failure. The tests find returns by parcel number or by a RET-prefixed code, and both forms reach
 * the seeded returns.
 */
using System.Linq;
using System.Threading.Tasks;
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Services.Models.Scanner;
using Fenrorex.Mobile.Scanner.ViewModels.Returns;
using Fenrorex.Mobile.Scanner.Views.Returns;
using Xamarin.Forms;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>The jobs on returns: Start, then Zwroty (returns 77..80 of the seed).</summary>
    public class ReturnJobsTests
    {
        /// <summary>
        /// A fully verified return is sent as verify_positive once its last item is done, while a
        /// partly scanned one is sent as verify_negative only after Home and a yes.
        /// </summary>
        [Fact]
        public async Task VerifyReturnSendsFullyVerifiedAtTheEndAndNotFullyVerifiedWithHome()
        {
            var host = await Panel.Host;
            var vm = await OpenReturns<VerifyReturnViewModel>(r => r.VerifyReturnCommand);

            await TheApp.Ui(() => vm.ReturnId = "RET-NONE");
            await TheApp.Tap(vm.OpenReturnCommand);
            // An unknown code shows an error and the same page stays ready for the next code.
            await CloseError("Return RET-NONE not found");

            // Return 77 by its parcel number: its products are listed.
            await TheApp.Ui(() => vm.ReturnId = "TRACK77");
            await TheApp.Tap(vm.OpenReturnCommand);
            await TheApp.Until(() => vm.IsVerificationOpen && vm.IsNotBusy);
            // The names are sorted so the comparison does not depend on list order.
            Assert.Equal(new[] { "Koszulka", "Lampa biurkowa" }, await TheApp.Ui(() => vm.Helper.BeforeProducts.Select(p => p.name).OrderBy(n => n).ToArray()));

            await TheApp.Ui(() => vm.ProductId = "2-32");
            await TheApp.Tap(vm.ChangeProductCommand);
            // The expected text comes from the view model's own LabelProductNotFound, for a
            // product that return 77 lacks.
            await CloseError(await TheApp.Ui(() => vm.LabelProductNotFound("2-32", "TRACK77")));

            // The count and the code are set in one UI-thread call, so the count is in place when
            // ChangeProductCommand reads it.
            await TheApp.Ui(() => { vm.ProductCount = "1"; vm.ProductId = "5901234120036"; });
            await TheApp.Tap(vm.ChangeProductCommand);
            await TheApp.Ui(() => vm.ProductId = "5");
            await TheApp.Tap(vm.ChangeProductCommand);
            // This product asks for a serial number, and entering it completes the verification.
            await TheApp.Until(() => vm.IsSerialNumberOpen);
            await TheApp.Ui(() => vm.SerialNumber = "SN-LAMP-0001");
            await TheApp.Tap(vm.ChangeSerialNumberCommand);
            await TheApp.Until(() => vm.IsVerificationInfoVisible && vm.IsNotBusy);
            // The store is locked while it is read, as the host changes it when it handles the
            // app's calls.
            lock (host.Store)
            {
                var r = host.Store.FindReturn("77");
                Assert.Equal(SetReturnStatusOperations.verify_positive, r.Status);
                Assert.Equal("jan", r.VerifiedBy);
            }
            Assert.Contains("Zwrot nr TRACK77 został zweryfikowany pozytywnie.", await TheApp.Shows());

            // Return 78: 2 of product 9 scanned, product 10 not; Home asks, then sends.
            await TheApp.Ui(() => vm.ReturnId = "RET78");
            await TheApp.Tap(vm.OpenReturnCommand);
            await TheApp.Until(() => vm.IsVerificationOpen && vm.IsNotBusy);
            await TheApp.Ui(() => { vm.ProductCount = "2"; vm.ProductId = "5901234120135"; });
            await TheApp.Tap(vm.ChangeProductCommand);
            // Waiting for the cleared field makes sure the scan is handled before Home is pressed.
            await TheApp.Until(() => vm.ProductId == "" && vm.IsNotBusy);
            // Home with items still unscanned asks a question, and Yes sends the negative
            // verification.
            await TheApp.Key("Home");
            var question = await TheApp.Shown<QuestionMessageViewModel>();
            await TheApp.Tap(question.YesCommand);
            await TheApp.Until(() => vm.IsVerificationInfoVisible && vm.IsNotBusy);
            lock (host.Store)
            {
                var r = host.Store.FindReturn("78");
                Assert.Equal(SetReturnStatusOperations.verify_negative, r.Status);
                Assert.Equal("jan", r.VerifiedBy);
            }
            Assert.Contains("Zwrot nr RET78 został zweryfikowany negatywnie.", await TheApp.Shows());
        }

        [Fact]
        public async Task ChangeReturnStatusSetsTheChosenStatusOnEachScannedReturn()
        {
            var host = await Panel.Host;
            var choice = await OpenReturns<ChangeStatusViewModel>(r => r.ChangeStatusReturnCommand);
            // The chosen status goes in as the command parameter and applies to every return
            // scanned afterwards.
            await TheApp.Tap(choice.ChangeStatusReturnCommand, SetReturnStatusOperations.unverify_positive);
            var vm = await TheApp.Shown<ChangeStatusReturnViewModel>();

            await TheApp.Ui(() => vm.ReturnId = "RET-NONE");
            await TheApp.Tap(vm.ChangeStatusReturnCommand);
            await CloseError("Return RET-NONE not found");

            // One page handles several returns in a row, found by different kinds of code.
            foreach (var code in new[] { "RET79", "TRACK80" })
            {
                await TheApp.Ui(() => vm.ReturnId = code);
                await TheApp.Tap(vm.ChangeStatusReturnCommand);
                await TheApp.Until(() => vm.IsReturnStatusChangeInfoVisible && vm.IsNotBusy);
                Assert.Contains($"Zwrot nr {code} otrzymał status Zwrot kompletny.", await TheApp.Shows());
            }
            lock (host.Store)
            {
                Assert.Equal(SetReturnStatusOperations.unverify_positive, host.Store.FindReturn("79").Status);
                Assert.Equal(SetReturnStatusOperations.unverify_positive, host.Store.FindReturn("80").Status);
            }
        }

        /// <summary>Start, then Zwroty (as StartViewModel opens it), then the job's button, past its help.</summary>
        static async Task<T> OpenReturns<T>(System.Func<ReturnsViewModel, System.Windows.Input.ICommand> job) where T : class
        {
            await TheApp.SignIn();
            await TheApp.Open(await TheApp.Ui(() => new ReturnsPage()));
            var returns = await TheApp.Shown<ReturnsViewModel>();
            await TheApp.Tap(job(returns));
            // The wait accepts either the help popup or the job page, since the help may not show.
            // Top may still be null while the page opens.
            await TheApp.Until(() => TheApp.Top?.BindingContext is HelpMessageViewModel || TheApp.Top?.BindingContext is T);
            if (await TheApp.Ui(() => TheApp.Top.BindingContext) is HelpMessageViewModel help)
            {
                await TheApp.Tap(help.CancelCommand);
            }
            return await TheApp.Shown<T>();
        }

        static async Task CloseError(string message)
        {
            var error = await TheApp.Shown<ErrorMessageViewModel>();
            Assert.Contains(message, await TheApp.Ui(() => error.Message));
            await TheApp.Tap(error.CancelCommand, null, error);
        }
    }
}
