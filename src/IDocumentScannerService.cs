using WmsPro.Droid.DocumentScanning.Models;

namespace WmsPro.Droid.DocumentScanning
{
    /// <summary>
    /// Provides an interface for accessing the Android Document Scanner (ML Kit), based on Google's Jetpack ActivityResult API.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Modern implementation aligned with Android best practices. See:
    /// https://developers.google.com/ml-kit/vision/doc-scanner/android#using_the_api_without_the_activity_wrapper
    /// </para>
    /// <para>
    /// <strong>Critical:</strong> This service must be initialized during the host Activity's onCreate() to properly register the ActivityResultLauncher.
    /// Failure to do so will cause the scanner to silently revert to the live camera view without any error.
    /// </para>
    /// </remarks>
    public interface IDocumentScannerService
    {
        /// <summary>
        /// Returns null when there is no current activity, the scanner fails to start, the user
        /// cancels, or no PDF path is produced.
        /// </summary>
        Task<DocumentScanResult> OpenDocumentScannerAsync();
        /// <summary>
        /// Checks the Play Store app and Play Services; it never throws, and errors come back as an
        /// unavailable result with a message.
        /// </summary>
        DocumentScannerAvailabilityResult IsDocumentScannerAvailable();
    }
}

namespace WmsPro.Droid.DocumentScanning.Models
{
    /// <summary>
    /// ErrorCode is set only when Play Services returned a non-success code; the Play Store and
    /// exception paths leave it null.
    /// </summary>
    public record DocumentScannerAvailabilityResult(bool IsAvailable, string Error = null, int? ErrorCode = null);
    public class DocumentScanResult
    {
        public DocumentScanResult(string pdfPath, int pageCount)
        {
            PageCount = pageCount;
            PdfPath = pdfPath;
        }

        public string PdfPath { get; set; }
        public int PageCount { get; set; }
    }
}
