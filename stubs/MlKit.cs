// Stand-in for ML Kit's document scanner in Play Services: the options, the client that gives the
// scanner's start intent, and the result the scanner finishes with. The scanner itself is played
// by GmsDocumentScannerIntentSender.Scan.
using Android.Content;
using Android.Gms.Common;

namespace Com.Google.Mlkit.Vision.Documentscanner
{
    public class GmsDocumentScannerOptions : Java.Lang.Object
    {
        public const int ResultFormatJpeg = 101;
        public const int ResultFormatPdf = 102;
        public const int ScannerModeBase = 3;

        internal int[] ResultFormats { get; private set; } = [];

        public class Builder
        {
            private readonly GmsDocumentScannerOptions _options = new GmsDocumentScannerOptions();

            public Builder SetGalleryImportAllowed(bool allowed) => this;

            public Builder SetResultFormats(params int[] resultFormats)
            {
                _options.ResultFormats = resultFormats;
                return this;
            }

            public Builder SetScannerMode(int scannerMode) => this;

            public GmsDocumentScannerOptions Build() => _options;
        }
    }

    public static class GmsDocumentScanning
    {
        public static GmsDocumentScanner GetClient(GmsDocumentScannerOptions options) => new GmsDocumentScanner(options);
    }

    public class GmsDocumentScanner(GmsDocumentScannerOptions options) : Java.Lang.Object
    {
        // The scanner is a Play Services module, so it starts only where Play Services are available.
        public Android.Gms.Tasks.Task GetStartScanIntent(Android.App.Activity activity)
        {
            if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(activity) != ConnectionResult.Success)
                return new Android.Gms.Tasks.Task { Exception = new Java.Lang.Exception() };

            return new Android.Gms.Tasks.Task { Result = new GmsDocumentScannerIntentSender { Options = options } };
        }
    }

    // The scanner's activity, as its start intent launches it.
    public class GmsDocumentScannerIntentSender : IntentSender
    {
        internal GmsDocumentScannerOptions Options { get; init; }

        // The data the scanner finishes with when the user has scanned pageCount pages into a PDF
        // at pdfUri: pages only when JPEG was asked for, the PDF only when PDF was asked for.
        public Intent Scan(string pdfUri, int pageCount)
        {
            var formats = Options.ResultFormats;
            return new Intent
            {
                Extra = new GmsDocumentScanningResult
                {
                    Pages = formats.Contains(GmsDocumentScannerOptions.ResultFormatJpeg)
                        ? Enumerable.Range(0, pageCount).Select(_ => new GmsDocumentScanningResult.Page()).ToList()
                        : null,
                    ScannedPdf = formats.Contains(GmsDocumentScannerOptions.ResultFormatPdf)
                        ? new GmsDocumentScanningResult.Pdf { Uri = Android.Net.Uri.Parse(pdfUri), PageCount = pageCount }
                        : null,
                },
            };
        }
    }

    public class GmsDocumentScanningResult : Java.Lang.Object
    {
        public IList<Page> Pages { get; internal init; }
        internal Pdf ScannedPdf { get; init; }

        public Pdf GetPdf() => ScannedPdf;

        public static GmsDocumentScanningResult FromActivityResultIntent(Intent intent) => intent?.Extra as GmsDocumentScanningResult;

        public class Page : Java.Lang.Object
        {
        }

        public class Pdf : Java.Lang.Object
        {
            public Android.Net.Uri Uri { get; internal init; }
            public int PageCount { get; internal init; }
        }
    }
}
