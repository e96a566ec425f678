// Stand-in for CommunityToolkit.Maui's file saver: saves into a downloads folder that the host can point elsewhere.
namespace CommunityToolkit.Maui.Storage
{
    public interface IFileSaver
    {
        Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Unlike the toolkit's result, this one carries no FilePath of the saved file.
    /// </summary>
    public record FileSaverResult(Exception Exception)
    {
        public bool IsSuccessful => Exception == null;

        public void EnsureSuccess()
        {
            if (!IsSuccessful)
                throw Exception;
        }
    }

    public class FolderPickerException(string message, Exception innerException = null) : Exception(message, innerException);

    public static class FileSaver
    {
        // Where saved files go; the phone points it at its own data.
        public static string Folder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

        public static IFileSaver Default { get; } = new FileSaverImplementation();

        sealed class FileSaverImplementation : IFileSaver
        {
            /// <summary>
            /// Saves straight into Folder without showing a picker, whereas the toolkit's saver
            /// asks the user where to save.
            /// </summary>
            public async Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default)
            {
                var folder = Folder;
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (Exception e)
                {
                    return new FileSaverResult(new FolderPickerException($"Cannot use folder '{folder}'.", e));
                }

                var path = Path.Combine(folder, Path.GetFileName(fileName));
                try
                {
                    await using var file = File.Create(path);
                    await stream.CopyToAsync(file, cancellationToken);
                    return new FileSaverResult(null);
                }
                catch (Exception e)
                {
                    return new FileSaverResult(e);
                }
            }
        }
    }
}
