/*
 * Downloads update files over HTTP GET as bytes or as decoded text. GetWebResponse builds the
 * request, the single-URL byte method reads the whole body into memory, and the list-based byte
 * method tries each web root in turn. It moves on to the next root on any exception or empty body
 * and rethrows only when the last root fails. The AUFileSystem overloads pass the entry's WebPath,
 * and the string overloads decode the bytes with the caller's encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using FenneVo.Configuration;

namespace FenneVo {
    public class Utility {
        public static string GetConfigurationPath(string iProcessPath) {
            // The directory and extension are dropped, so "C:\apps\Tool.exe" gives the relative
            // name "Tool.config.json".
            return String.Format("{0}.config.json", Path.GetFileNameWithoutExtension(iProcessPath));
        }

        public static async Task<WebResponse> GetWebResponse(string iURL) {
            HttpWebRequest mRequest = WebRequest.CreateHttp(iURL);
            mRequest.Method = "GET";
            mRequest.ContentType = "application/x-www-form-urlencoded";
            // This value, in milliseconds, only limits the wait for a 100-Continue reply and is
            // not an overall request timeout.
            mRequest.ContinueTimeout = 10000;

            return await mRequest.GetResponseAsync();
        } // GetWebResponse

        /// <param name="iURL">web URL</param>
        public static async Task<byte[]> GetWebResponseBytes(string iURL) {
            using (WebResponse mResponse = await GetWebResponse(iURL)) {
                using (Stream mResponseStream = mResponse.GetResponseStream()) {
                    using (MemoryStream mMemory = new MemoryStream()) {
                        // Copies synchronously, so the whole file is held in memory before it is
                        // returned.
                        mResponseStream.CopyTo(mMemory);
                        return mMemory.ToArray();
                    }
                }
            }
        } // GetWebResponseBytes

        /// <param name="iWebPath">web path</param>
        /// <param name="ioWebRootURL">web root URL list</param>
        public static async Task<byte[]> GetWebResponseBytes(string iWebPath, List<string> ioWebRootURL) {
            byte[] mResult = null;

            // With an empty list the loop never runs and the method returns null.
            for (int i = 0; i < ioWebRootURL.Count; ++i) {
                try {
                    mResult = await GetWebResponseBytes(String.Format("{0}{1}", ioWebRootURL[i], iWebPath));
                    if ((mResult == null) || (mResult.Length <= 0)) {
                        // Throwing turns an empty body into a failure, so the catch moves on to
                        // the next root instead of returning it.
                        throw new ArgumentException("(mResult == null) || (mResult.Length <= 0)");
                    }
                    break;
                } catch {
                    if (i < ioWebRootURL.Count - 1) {
                        continue;
                    }

                    // Exceptions from earlier roots are discarded, and only the last root's
                    // failure reaches the caller.
                    throw;
                }
            } // for i

            return mResult;
        } // GetWebResponseBytes

        public static async Task<byte[]> GetWebResponseBytes(AUFileSystem ioFileSystem, List<string> ioWebRootURL) {
            // Downloads from WebPath, never from LocalPath.
            return await GetWebResponseBytes(ioFileSystem.WebPath, ioWebRootURL);
        } // GetWebResponseBytes

        /// <param name="iURL">URL</param>
        /// <param name="ioEncoding">character encoding</param>
        public static async Task<string> GetWebResponseString(string iURL, System.Text.Encoding ioEncoding) {
            // utility byte version
            byte[] mBytes = await GetWebResponseBytes(iURL);

            // convert to string
            return ioEncoding.GetString(mBytes, 0, mBytes.Length);
        } // GetWebResponseString

        /// <param name="iWebPath">web path</param>
        /// <param name="ioWebRootURL">web root URL</param>
        /// <param name="ioEncoding">character encoding</param>
        public static async Task<string> GetWebResponseString(string iWebPath, List<string> ioWebRootURL, System.Text.Encoding ioEncoding) {
            // utility byte version
            byte[] mBytes = await GetWebResponseBytes(iWebPath, ioWebRootURL);

            // convert to string
            return ioEncoding.GetString(mBytes, 0, mBytes.Length);
        } // GetWebResponseString

        /// <param name="ioFileSystem">AutoUpdate constructed file system</param>
        /// <param name="ioWebRootURL">web root URL</param>
        /// <param name="ioEncoding">file system encoding as result string</param>
        public static async Task<string> GetWebResponseString(AUFileSystem ioFileSystem, List<string> ioWebRootURL, System.Text.Encoding ioEncoding) {
            // utility byte version
            byte[] mBytes = await GetWebResponseBytes(ioFileSystem, ioWebRootURL);

            // convert to string
            return ioEncoding.GetString(mBytes, 0, mBytes.Length);
        } // GetWebResponseString
    }
}
