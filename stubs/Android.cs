// Stand-in for the parts of .NET for Android (Java.Lang, Android.App, Android.Content, Android.Net),
// Play Services (Android.Gms.Common, Android.Gms.Tasks), AndroidX Activity and MAUI's Platform that
// src/ calls. Whoever plays the device (a test, the example) sets its state through the setters here.
namespace Java.Lang
{
    public class Object
    {
    }

    public class Exception : System.Exception
    {
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
    }

    public static class Application
    {
        // The device's context.
        public static Android.Content.Context Context { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
    }

    public class Intent : Java.Lang.Object
    {
        // What the finishing activity hands back; the scanner puts its result here.
        internal Java.Lang.Object Extra { get; init; }
    }

    public class IntentSender : Java.Lang.Object
    {
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        // The installed apps by package name.
        public Dictionary<string, ApplicationInfo> InstalledApps { get; } = new Dictionary<string, ApplicationInfo>();

        public ApplicationInfo GetApplicationInfo(string packageName, int flags)
        {
            return InstalledApps.TryGetValue(packageName, out var info) ? info : throw new NameNotFoundException();
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
        }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public bool Enabled { get; set; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        public string Path { get; private init; }

        public static Uri Parse(string uriString) => new Uri { Path = new System.Uri(uriString).AbsolutePath };
    }
}

namespace Android.Gms.Common
{
    public class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        // The device's Play Services status, a ConnectionResult code.
        public int Status { get; set; }

        public int IsGooglePlayServicesAvailable(Android.Content.Context context) => Status;

        // Missing, update required, disabled and invalid can be fixed by the user; the rest cannot.
        public bool IsUserResolvableError(int errorCode) => errorCode is 1 or 2 or 3 or 9;

        public string GetErrorString(int errorCode) => errorCode switch
        {
            0 => "SUCCESS",
            1 => "SERVICE_MISSING",
            2 => "SERVICE_VERSION_UPDATE_REQUIRED",
            3 => "SERVICE_DISABLED",
            9 => "SERVICE_INVALID",
            18 => "SERVICE_UPDATING",
            _ => "UNKNOWN_ERROR_CODE(" + errorCode + ")",
        };
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener
    {
        void OnFailure(Java.Lang.Exception e);
    }

    // A task that has already finished, with a result or an exception.
    public class Task : Java.Lang.Object
    {
        internal Java.Lang.Object Result { get; init; }
        internal Java.Lang.Exception Exception { get; init; }

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            if (Exception == null)
                listener.OnSuccess(Result);
            return this;
        }

        public Task AddOnFailureListener(IOnFailureListener listener)
        {
            if (Exception != null)
                listener.OnFailure(Exception);
            return this;
        }
    }
}

namespace AndroidX.Activity
{
    using AndroidX.Activity.Result;

    public class ComponentActivity : Android.App.Activity
    {
        private IActivityResultCallback _callback;

        // The request of the activity that a launcher started, until it finishes.
        public IntentSenderRequest LaunchedRequest { get; internal set; }

        public ActivityResultLauncher RegisterForActivityResult(Java.Lang.Object contract, IActivityResultCallback callback)
        {
            _callback = callback;
            return new ActivityResultLauncher { Activity = this };
        }

        // Finishes the launched activity with a result code and data, as the user does on a device.
        public void FinishLaunchedActivity(int resultCode, Android.Content.Intent data)
        {
            LaunchedRequest = null;
            _callback.OnActivityResult(new ActivityResult { ResultCode = resultCode, Data = data });
        }
    }
}

namespace AndroidX.Activity.Result
{
    public interface IActivityResultCallback
    {
        void OnActivityResult(Java.Lang.Object result);
    }

    public class ActivityResultLauncher : Java.Lang.Object
    {
        internal ComponentActivity Activity { get; init; }

        public void Launch(IntentSenderRequest request) => Activity.LaunchedRequest = request;
    }

    public class ActivityResult : Java.Lang.Object
    {
        public int ResultCode { get; internal init; }
        public Android.Content.Intent Data { get; internal init; }
    }

    public class IntentSenderRequest : Java.Lang.Object
    {
        public Android.Content.IntentSender IntentSender { get; private init; }

        public class Builder(Android.Content.IntentSender intentSender)
        {
            public IntentSenderRequest Build() => new IntentSenderRequest { IntentSender = intentSender };
        }
    }
}

namespace AndroidX.Activity.Result.Contract
{
    public static class ActivityResultContracts
    {
        public class StartIntentSenderForResult : Java.Lang.Object
        {
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class Platform
    {
        // The activity the host has set; null until then.
        public static Android.App.Activity CurrentActivity { get; set; }
    }
}
