/*
 * Gzip-compresses and decompresses data between byte arrays, streams and files. Failures come back
 * as a returned Exception, or null on success, instead of being thrown. CopyStreamToByteArray
 * collects any stream into a byte array of exactly the bytes read, and the compress and decompress
 * methods feed their GZipStream output through it. CompressFile and DecompressFile chain the file
 * load, the byte-array conversion and the save, and stop at the first error.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace GZTOOLS
{
    public static class GzTools
    {
        /// <summary>
        /// Used both as the read chunk size and as the starting capacity of the output array.
        /// </summary>
        const int BufSize = 1000000;
        
        /// <summary>
        /// Returns the number of bytes read, and Data is trimmed to that length. For example, reads
        /// of 1,000,000, 1,000,000 and 500,000 bytes grow Data to 2,000,000 and then to 2,500,000.
        /// Each chunk is copied at offset TotalCount - Count. An empty stream leaves a zero-length
        /// array.
        /// </summary>
        public static int CopyStreamToByteArray(Stream Source, ref byte[] Data)
        {
            // Rewinding matters after compression, because the MemoryStream's position sits at its
            // end once gzip has written to it.
            if (Source.CanSeek) Source.Position = 0;
            // Any existing contents of Data are kept only as spare capacity and get overwritten.
            if (Data == null) Data = new byte[BufSize];
            else Array.Resize(ref Data, BufSize);
            int TotalCount = 0;
            int Count = 0;
            byte[] Buf = new byte[BufSize];
            while ((Count = Source.Read(Buf, 0, BufSize)) > 0)
            {
                TotalCount += Count;
                // The array grows only to the exact total so far.
                if (TotalCount > Data.Length) Array.Resize(ref Data, TotalCount);
                Array.Copy(Buf, 0, Data, TotalCount - Count, Count);
            }
            Array.Resize(ref Data, TotalCount);
            return TotalCount;
        }

        public static void CopyStream(Stream Source, Stream Target)
        {
            int Count = 0;
            byte[] Buf = new byte[BufSize];
            while ((Count = Source.Read(Buf, 0, BufSize)) > 0) Target.Write(Buf, 0, Count);
        }
        
        /// <summary>
        /// The decompressed length is not returned, but Data ends up sized exactly to it.
        /// </summary>
        public static Exception DecompressByteArray(ref byte[] CompressedData, ref byte[] Data)
        {
            try
            {
                using (var ms = new MemoryStream(CompressedData))
                using (var gzip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    GzTools.CopyStreamToByteArray(gzip, ref Data);
                }

                return null;
            }
            catch(Exception e)
            {
                return e;
            }
        }
        
        public static Exception CompressByteArray(ref byte[] Data, ref byte[] CompressedData)
        {
            try
            {
                using (var ms = new MemoryStream())
                {
                    // leaveOpen keeps ms usable after the GZipStream is disposed. Disposing it
                    // first flushes the gzip trailer into ms before the bytes are copied out.
                    using (var gzip = new GZipStream(ms, CompressionMode.Compress,true))
                    {
                        gzip.Write(Data, 0, Data.Length);
                    }
                    GzTools.CopyStreamToByteArray(ms, ref CompressedData);
                }

                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }
        
        public static Exception DecompressByteArrayAndSave(ref byte[] Data, String FileNameWithPath)
        {
            try
            {
                // The stream is decompressed straight into the file, with no intermediate array.
                // FileMode.Create replaces any existing file.
                using (var ms = new MemoryStream(Data))
                using (var gzip = new GZipStream(ms, CompressionMode.Decompress))              
                using (var f = new FileStream(FileNameWithPath,System.IO.FileMode.Create,
                                                                System.IO.FileAccess.Write,
                                                                System.IO.FileShare.Write)){
                  GzTools.CopyStream(gzip,f);
                }

                return null;

            }
            catch (Exception e)
            {
                return e;
            }
        }
        
        public static Exception LoadFileAndCompressToByteArray(String FilenameWithPath, ref byte[] Data)
        {
            try {
                
                byte[] Orignal;
                // The file is read whole into memory before compression starts.
                Exception e = LoadFileToByteArray(FilenameWithPath, out Orignal);
                if (e != null) return e;
                using (var ms = new MemoryStream())
                {
                    using (var gzip = new GZipStream(ms, CompressionMode.Compress, true))
                    {
                        gzip.Write(Orignal, 0, Orignal.Length);
                    }
                    GzTools.CopyStreamToByteArray(ms, ref Data);
                }

                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        public static Exception SaveByteArrayToFile(ref byte[] Data, String FilenameWithPath)
        {
            try {
                using (var f = new FileStream(FilenameWithPath, System.IO.FileMode.Create,
                                                         System.IO.FileAccess.ReadWrite,
                                                         System.IO.FileShare.Read)) {
                    f.Write(Data, 0, Data.Length);
                }
                return null;
            }
            catch(Exception e)
            {
                return e;
            }
        }

        public static Exception LoadFileToByteArray(String FilenameWithPath, out byte[] Data)
        {
            try {
                using (var f = new FileStream(FilenameWithPath, System.IO.FileMode.Open,
                                                         System.IO.FileAccess.Read,
                                                         System.IO.FileShare.Read)) {
                    Data = new byte[f.Length];
                    // Only a single Read is made. A shorter read is reported as a
                    // FileLoadException instead of being retried.
                    if(f.Read(Data,0,Data.Length) != Data.Length) return new System.IO.FileLoadException(String.Format("Unable to Load File {0}",FilenameWithPath));
                }
                return null;
            }
            catch (Exception e)
            {
                // The out parameter must be assigned on every path, so it is cleared when an
                // exception occurs.
                Data = null;
                return e;
            }
        }
       
        public static Exception CompressFile(String FileToCompress, String CompressedFile)
        {
            // Starts as null so that CopyStreamToByteArray allocates the buffer.
            byte[] Buf = null;
            Exception e = GzTools.LoadFileAndCompressToByteArray(FileToCompress, ref Buf);
            // The file is saved only when compression succeeded, so the first error is the one
            // returned.
            if (e == null) e = GzTools.SaveByteArrayToFile(ref Buf, CompressedFile);
            return e;
        }
        
        public static Exception DecompressFile(String FileToDeCompress, String DecompressedFile)
        {
            byte[] Buf;
            Exception e = LoadFileToByteArray(FileToDeCompress, out Buf);
            // The file is decompressed only when it loaded without error.
            if (e == null) e = DecompressByteArrayAndSave(ref Buf, DecompressedFile);
            return e;
        }

    }
}
