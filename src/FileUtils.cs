using System.IO;
using System.Security.Cryptography;
using System.Text;

public class FileUtils {
	/// <summary>
	/// Lower-case hex MD5 of the file's bytes, as the gift config's "md5" gives it. Safe to call
	/// from a worker thread.
	/// </summary>
	public static string GetFileMD5(string filePath) {
		using (FileStream stream = File.OpenRead(filePath)) {
			using (MD5 md5 = MD5.Create()) {
				byte[] hash = md5.ComputeHash(stream);
				StringBuilder sb = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash) {
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}
		}
	}
}
