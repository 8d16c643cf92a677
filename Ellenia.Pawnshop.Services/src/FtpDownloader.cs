/*
 * Wraps FtpWebRequest for the update server. Each public method builds a fresh request through
 * Request, which prefixes the base URL and applies the stored credentials, passive mode and binary
 * transfer. LastVersion lists the /updates folder and treats every entry as a version.
 * DownloadFile asks for the file size first so it can fill a buffer of exactly that length.
 * UploadFile, GetDirs and DeleteFile each send one command and dispose the response to finish it,
 * and the three constructor values are the only state they share.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Collections.Generic;


namespace Ellenia.Pawnshop.Services
{
    public class FtpDownloader
    {
        private readonly string _url;
        private readonly string _username;
        private readonly string _password;


        public FtpDownloader(string url, string username, string password)
        {
            _url      = url;
            _username = username;
            _password = password;
        }


        public Version LastVersion() // assume that we have directories named as versions
        {            
            // A new request is needed for each operation, because an FtpWebRequest can be sent
            // only once.
            var request  = Request("/updates", WebRequestMethods.Ftp.ListDirectory);

            using (var response = request.GetResponse() as FtpWebResponse)
            {
                IList<Version> versions = new List<Version>();

                using (var stream = response.GetResponseStream())
                {
                    var textStream = new StreamReader(stream);

                    while (!textStream.EndOfStream)
                    {
                        // Strips an updates/ prefix the listing may carry, leaving a bare name
                        // such as 1.2.3.4. Any entry that is not a version makes the Version
                        // constructor throw, and the whole call fails.
                        var file = textStream.ReadLine().Replace(@"updates/", "");
                        versions.Add(new Version(file));
                    }

                    textStream.Close();
                }

                // For a reference type such as Version, Max on an empty list returns null rather
                // than throwing.
                return versions.Max();
            }
        }


        public byte[] DownloadFile( string file )
        {
            long length = 0;

            {
                // The size comes from a separate request made first, and its response carries the
                // size in ContentLength.
                var sizeReq = Request(file, WebRequestMethods.Ftp.GetFileSize);

                using (var response = sizeReq.GetResponse() as FtpWebResponse)
                {
                    length = (int) response.ContentLength;
                }
            }

            // A size of zero, or -1 when the server reports none, skips the download and yields
            // null.
            if (length > 0)
            {
                var downloadReq = Request(file, WebRequestMethods.Ftp.DownloadFile);

                using (var response = downloadReq.GetResponse() as FtpWebResponse)
                {
                    var result = new byte[length];

                    using (var stream = response.GetResponseStream())
                    {
                        var binaryStream = new BinaryReader(stream);
                        var offset = 0;

                        // Read may return fewer bytes than requested, so the loop repeats until
                        // the buffer is full.
                        while (offset < result.Length)
                        {
                            var read = binaryStream.Read(result, offset, result.Length - offset);

                            // The stream ended early, so the buffer is cut to what arrived: for
                            // example, 600 of 1000 expected bytes gives a 600-byte array.
                            if (read == 0)
                            {
                                Array.Resize(ref result, offset);
                                break;
                            }

                            offset += read;
                        }

                        binaryStream.Close();
                    }

                    return result;
                }
            }
                        
            return null;
        }


        public void UploadFile(string file, byte[] data)
        {
            var request = Request(file, WebRequestMethods.Ftp.UploadFile);

            // ContentLength has to be set before the request stream is opened.
            request.ContentLength = data.Length;
            var requestStream = request.GetRequestStream();
            requestStream.Write(data, 0, data.Length);
            requestStream.Close();

            // Getting the response after the stream is closed completes the upload and raises any
            // server error.
            using (request.GetResponse())
            {                
            }
        }


        public IList<string> GetDirs(string url)
        {
            var request = Request(url, WebRequestMethods.Ftp.ListDirectory);
            
            var dirs = new List<string>();
            
            using (var response = request.GetResponse() as FtpWebResponse)
            {
                var reader = new StreamReader(response.GetResponseStream());
                var line = reader.ReadLine();

                // Stops at the first empty line or at end of stream, where ReadLine returns null.
                // Names are kept as listed, without the prefix stripping that LastVersion does.
                while (!string.IsNullOrEmpty(line))
                {
                    dirs.Add(line);
                    line = reader.ReadLine();
                }
            }

            return dirs;
        }


        public void DeleteFile(string file)
        {
            var request = Request(file, WebRequestMethods.Ftp.DeleteFile);

            using (request.GetResponse())
            {                
            }
        }


        private FtpWebRequest Request(string file, string method)
        {            
            // Plain concatenation, so file must start with a slash: for example, /updates is
            // appended directly after the base URL.
            var url     = string.Format("{0}{1}", _url, file);
            var request = WebRequest.Create(url) as FtpWebRequest;

            request.Credentials = new NetworkCredential(_username, _password);
            request.UsePassive   = true;
            request.UseBinary    = true;
            request.Method      = method;

            return request;
        }
    }
}
