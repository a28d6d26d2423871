using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace GalroLio.CorpServices.Zip
{
    /// <summary>
    /// A file to put into a report archive, under its own name unless another is given.
    /// </summary>
    public class AttachedFile
    {
        public AttachedFile(string fullPath, string nameInArchive, bool deleteAfterSending)
        {
            FullPath = fullPath;
            NameInArchive = nameInArchive;
            DeleteAfterSending = deleteAfterSending;
        }

        public string FullPath { get; private set; }

        public string NameInArchive { get; private set; }

        public bool DeleteAfterSending { get; private set; }
    }

    /// <summary>
    /// Collects files and writes them into one zip archive.
    /// </summary>
    public class ZipCreator
    {
        private readonly List<AttachedFile> m_files = new List<AttachedFile>();

        public void AddFile(AttachedFile file)
        {
            m_files.Add(file);
        }

        public void Create(string zipPath)
        {
            using (var zip = new ZipOutputStream(File.Create(zipPath)))
            {
                foreach (var file in m_files)
                {
                    zip.PutNextEntry(new ZipEntry(ZipEntry.CleanName(file.NameInArchive ?? Path.GetFileName(file.FullPath))));
                    using (var source = File.OpenRead(file.FullPath))
                        source.CopyTo(zip);
                    zip.CloseEntry();
                }
            }
        }
    }
}
