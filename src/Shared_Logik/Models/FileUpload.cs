/*
 * A plain holder of a file's name, its MIME type and its bytes.
 */
namespace Shared_Logik.Models
{
    public class FileUpload
    {
        public string FileName { get; set; }

        public string FileMime { get; set; }

        public byte[] FileData { get; set; }
    }
}
