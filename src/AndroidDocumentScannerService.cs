/*
 * Wraps the ML Kit document scanner in an async call that yields a PDF path and page count, or
 * null. OpenDocumentScannerAsync creates a pending TaskCompletionSource and asks the scanner
 * client for a start intent. OnSuccess hands that intent to the launcher registered by Initialize,
 * and OnActivityResult reads the returned PDF. Each failure, cancellation or missing piece
 * resolves the same pending task with null through TrySetResult. IsDocumentScannerAvailable is a
 * separate synchronous check of the Play Store app and Play Services status.
 */
using AndroidX.Activity;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using Com.Google.Mlkit.Vision.Documentscanner;
using WmsPro.Droid.DocumentScanning.Models;

namespace WmsPro.Droid.DocumentScanning
{
    /// <summary>
    /// Derives from Java.Lang.Object so the instance itself can be passed as the Java success,
    /// failure and activity-result listener.
    /// </summary>
    public class AndroidDocumentScannerService : Java.Lang.Object, IDocumentScannerService, Android.Gms.Tasks.IOnSuccessListener, Android.Gms.Tasks.IOnFailureListener, IActivityResultCallback
    {
        /// <summary>
        /// Holds the single pending scan; each new call replaces it, and callbacks complete
        /// whichever one is current.
        /// </summary>
        private TaskCompletionSource<DocumentScanResult> _taskCompletionSource;
        
        
        private ActivityResultLauncher _scannerLauncher;

        public void Initialize(ComponentActivity activity)
        {
            // RegisterForActivityResult must run before the activity is started, so Initialize
            // belongs in OnCreate; if it never runs, the launcher stays null and OnSuccess
            // completes the scan with null.
            _scannerLauncher = activity.RegisterForActivityResult(
                new ActivityResultContracts.StartIntentSenderForResult(),
                this);
        }

        /// <summary>
        /// Checks the store app's enabled flag first, then the Play Services status code; only a
        /// Success code reports available. Any exception becomes an unavailable result carrying its
        /// message and no code.
        /// </summary>
        public DocumentScannerAvailabilityResult IsDocumentScannerAvailable()
        {
            try
            {
                if (!IsGooglePlayStoreActive(Android.App.Application.Context))
                {
                    return new DocumentScannerAvailabilityResult(
                        false,
                        "Google Play Store is not active or disabled."
                    );
                }

                var context = Android.App.Application.Context;
                var googleApi = Android.Gms.Common.GoogleApiAvailability.Instance;
                int resultCode = googleApi.IsGooglePlayServicesAvailable(context);

                if (resultCode == Android.Gms.Common.ConnectionResult.Success)
                {
                    return new DocumentScannerAvailabilityResult(
                        true
                    );
                }

                // A resolvable code keeps that code in the result so a caller can act on it; an
                // unresolvable code gets a generic message with the same code.
                if (googleApi.IsUserResolvableError(resultCode))
                {
                    return new DocumentScannerAvailabilityResult(
                        false,
                        "Google Play Services issue: " + googleApi.GetErrorString(resultCode),
                        resultCode
                    );
                }

                return new DocumentScannerAvailabilityResult(
                    false,
                    "This device is not supported for Google Play Services.",
                    resultCode
                );
            }
            catch (Exception ex)
            {
                return new DocumentScannerAvailabilityResult(
                    false,
                    "Error checking Google Play Services: " + ex.Message
                );
            }
        }

        public async Task<DocumentScanResult> OpenDocumentScannerAsync()
        {
            var currentActivity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
            // Without a current activity no intent can be requested, so this returns null at once
            // and leaves any pending task untouched.
            if (currentActivity == null)
                return null;

            // A second call before the first finishes supersedes it: the first completes with null.
            _taskCompletionSource?.TrySetResult(null);
            _taskCompletionSource = new TaskCompletionSource<DocumentScanResult>();

            // Gallery import is off and only a PDF is requested, which OnActivityResult relies on.
            var options = new GmsDocumentScannerOptions.Builder()
                .SetGalleryImportAllowed(false)
                .SetResultFormats(GmsDocumentScannerOptions.ResultFormatPdf)
                .SetScannerMode(GmsDocumentScannerOptions.ScannerModeBase)
                .Build();

            var scanner = GmsDocumentScanning.GetClient(options);
            var task = scanner.GetStartScanIntent(currentActivity);

            // Both listeners are this instance, and either callback completes the pending task.
            task.AddOnSuccessListener(this);
            task.AddOnFailureListener(this);

            // Completes through OnFailure, OnSuccess without a launcher, or OnActivityResult.
            return await _taskCompletionSource.Task;
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            // Without a registered launcher the scanner cannot start, so the scan completes with null.
            if (result is Android.Content.IntentSender senderResult && _scannerLauncher != null)
            {
                _scannerLauncher.Launch(
                    new IntentSenderRequest.Builder(senderResult).Build()
                );
            }
            else
            {
                TrySetResult(null);
            }
        }

        public void OnFailure(Java.Lang.Exception e)
        {
            TrySetResult(null);
        }

        public void OnActivityResult(Java.Lang.Object result)
        {
            // Any result that is not an ActivityResult completes the scan with null.
            var activityResult = result as ActivityResult;
            if (activityResult == null)
            {
                TrySetResult(null);
                return;
            }

            // Check if the scan was cancelled by the user
            if (activityResult.ResultCode != (int)Android.App.Result.Ok)
            {
                TrySetResult(null);
                return;
            }

            var scanningResult = GmsDocumentScanningResult.FromActivityResultIntent(activityResult.Data);
            // Only the PDF was asked for, so Pages is null; the PDF is checked below.
            if (scanningResult == null)
            {
                TrySetResult(null);
                return;
            }

            var pdf = scanningResult.GetPdf();
            // Both the Uri and its Path must exist; a PDF with a Uri but a null Path still
            // completes with null.
            if (pdf?.Uri?.Path != null)
            {
                TrySetResult(new DocumentScanResult(pdf.Uri.Path,pdf.PageCount));
            }
            else
            {
                TrySetResult(null);
            }
        }

        /// <summary>
        /// Returns false when there is no package manager, when the package is not installed
        /// (NameNotFoundException) or on any other exception; otherwise returns the package's
        /// enabled flag.
        /// </summary>
        private static bool IsGooglePlayStoreActive(Android.Content.Context context)
        {
            try
            {
             
                var packageManager = context.PackageManager;
                if (packageManager == null)
                {
                    return false;
                }
                var googlePlayAppInfo = packageManager.GetApplicationInfo("com.android.vending", 0);
                return googlePlayAppInfo.Enabled; 
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Ignores calls made before any scan has started. Because TrySetResult does nothing once
        /// the task is complete, late or duplicate callbacks cannot throw.
        /// </summary>
        private void TrySetResult(DocumentScanResult result)
        {
            if (_taskCompletionSource == null)
                return;

            _taskCompletionSource.TrySetResult(result);
        }
    }
}
