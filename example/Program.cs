// Plays the host activity and the device around the scanner service.
// Arguments: the Play Services status (default 0), then optionally a PDF URI and a page count;
// without them the user cancels the scanner.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using AndroidX.Activity;
using Com.Google.Mlkit.Vision.Documentscanner;
using Microsoft.Maui.ApplicationModel;
using WmsPro.Droid.DocumentScanning;

Application.Context = new Context();
Application.Context.PackageManager.InstalledApps["com.android.vending"] = new ApplicationInfo { Enabled = true };
GoogleApiAvailability.Instance.Status = args.Length > 0 ? int.Parse(args[0]) : ConnectionResult.Success;

// The host activity's OnCreate.
var activity = new ComponentActivity();
var service = new AndroidDocumentScannerService();
service.Initialize(activity);
Platform.CurrentActivity = activity;

Console.WriteLine(service.IsDocumentScannerAvailable());

var scan = service.OpenDocumentScannerAsync();
if (activity.LaunchedRequest?.IntentSender is GmsDocumentScannerIntentSender scanner)
{
    if (args.Length > 2)
        activity.FinishLaunchedActivity((int)Result.Ok, scanner.Scan(args[1], int.Parse(args[2])));
    else
        activity.FinishLaunchedActivity((int)Result.Canceled, null);
}

var result = await scan;
Console.WriteLine(result == null
    ? "No document was scanned."
    : $"PDF: {result.PdfPath}, pages: {result.PageCount}");
