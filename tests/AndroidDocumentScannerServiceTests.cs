/*
 * Checks the document scanner service against device state held in statics. Each test's
 * constructor installs a device with the Play Store enabled and Play Services reporting success,
 * initializes the service with an activity and makes that activity current. The availability
 * theory then reinstalls the device and expects the Play Store to be checked before the Play
 * Services status. The scan tests act as the user by finishing the launched scanner activity, and
 * expect a PDF path and page count on success and null whenever no document comes back.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using AndroidX.Activity;
using Com.Google.Mlkit.Vision.Documentscanner;
using Microsoft.Maui.ApplicationModel;
using WmsPro.Droid.DocumentScanning.Models;
using Xunit;

namespace WmsPro.Droid.DocumentScanning.Tests
{
    // The device is static state, so every test that sets it stays in this one class.
    public class AndroidDocumentScannerServiceTests
    {
        // A scan that never completes fails its test instead of hanging it.
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

        private readonly ComponentActivity _activity = new ComponentActivity();
        private readonly AndroidDocumentScannerService _service = new AndroidDocumentScannerService();

        public AndroidDocumentScannerServiceTests()
        {
            InstallDevice(true, ConnectionResult.Success);
            _service.Initialize(_activity);
            Platform.CurrentActivity = _activity;
        }

        private static void InstallDevice(bool? playStoreEnabled, int status)
        {
            // A fresh context drops apps installed by an earlier test, so a null playStoreEnabled
            // leaves the Play Store package missing rather than inheriting it.
            Application.Context = new Context();
            if (playStoreEnabled != null)
                Application.Context.PackageManager.InstalledApps["com.android.vending"] = new ApplicationInfo { Enabled = playStoreEnabled.Value };
            GoogleApiAvailability.Instance.Status = status;
        }

        /// <summary>
        /// Status 2 is user-resolvable, so its message names the error string, while 18 is not, so
        /// its message says the device is unsupported; both report their code.
        /// </summary>
        [Theory]
        [InlineData(null, 0, false, "Google Play Store is not active or disabled.", null)]
        [InlineData(false, 0, false, "Google Play Store is not active or disabled.", null)]
        [InlineData(true, 0, true, null, null)]
        [InlineData(true, 2, false, "Google Play Services issue: SERVICE_VERSION_UPDATE_REQUIRED", 2)]
        [InlineData(true, 18, false, "This device is not supported for Google Play Services.", 18)]
        public void IsDocumentScannerAvailable_ChecksPlayStoreThenPlayServices(
            bool? playStoreEnabled, int status, bool isAvailable, string error, int? errorCode)
        {
            InstallDevice(playStoreEnabled, status);

            Assert.Equal(
                new DocumentScannerAvailabilityResult(isAvailable, error, errorCode),
                _service.IsDocumentScannerAvailable());
        }

        [Fact]
        public async Task OpenDocumentScannerAsync_ReturnsTheScannedPdf()
        {
            var scan = _service.OpenDocumentScannerAsync();
            var scanner = (GmsDocumentScannerIntentSender)_activity.LaunchedRequest.IntentSender;
            // Scan adds the PDF only when the PDF format is among the options the service passed
            // to the scanner, so this also checks those options.
            _activity.FinishLaunchedActivity((int)Result.Ok, scanner.Scan("file:///data/user/0/app/cache/scan.pdf", 3));

            var result = await scan.WaitAsync(Timeout);

            // Android.Net.Uri.Parse keeps only the absolute path, so the file scheme is dropped.
            Assert.Equal("/data/user/0/app/cache/scan.pdf", result.PdfPath);
            Assert.Equal(3, result.PageCount);
        }

        [Fact]
        public async Task OpenDocumentScannerAsync_ReturnsNullWhenNoDocumentComesBack()
        {
            var cancelled = _service.OpenDocumentScannerAsync();
            _activity.FinishLaunchedActivity((int)Result.Canceled, null);
            Assert.Null(await cancelled.WaitAsync(Timeout));

            var superseded = _service.OpenDocumentScannerAsync();
            // Opening a second scan before the first finishes leaves the first with null.
            _ = _service.OpenDocumentScannerAsync();
            Assert.Null(await superseded.WaitAsync(Timeout));

            var notInitialized = new AndroidDocumentScannerService().OpenDocumentScannerAsync();
            Assert.Null(await notInitialized.WaitAsync(Timeout));

            // Status 2 makes GetStartScanIntent fail, so no scanner is launched.
            GoogleApiAvailability.Instance.Status = 2;
            Assert.Null(await _service.OpenDocumentScannerAsync().WaitAsync(Timeout));

            Platform.CurrentActivity = null;
            Assert.Null(await _service.OpenDocumentScannerAsync().WaitAsync(Timeout));
        }
    }
}
