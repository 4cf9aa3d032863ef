/*
 * Builds a set of zipped update packages and a server file describing them, on a worker thread
 * that reports progress to a UI control. RunCreateUpdateFiles drives the build: an optional .exe
 * scan, then for each update the patch step (skipped for a trailing catch-all update), the
 * install-directory flags and the zip, and finally the server file. Patch generation rewrites each
 * entry's DeltaPatchRelativePath from the old file to a numbered patch in a temp directory, which
 * SaveUpdateFile stores under "patches\". A volatile flag set by Cancel is polled between steps,
 * and on error or cancellation the output files are deleted.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections;

using System.Xml.Serialization;
using Ionic.Zlib;
using Ionic.Zip;

using norleVo.Common;
using System.Security.Cryptography;
using Microsoft.Win32;

using System.Collections.Generic;

namespace obteNix
{
    public class UpdateBuilder
    {
        /// <summary>
        /// Set by Cancel from another thread and polled by the build thread; volatile so each read
        /// sees the latest write.
        /// </summary>
        private volatile bool canceled;
        /// <summary>
        /// Set by PatchFileProgress when the delta encoder reports an error; GeneratePatches checks
        /// it right after each encode.
        /// </summary>
        private volatile bool errorCreatingDelta;
        /// <summary>
        /// Control and delegate used for every progress report; calls go through BeginInvoke, so
        /// the build thread does not wait for the UI. The delegate gets a percent, a done flag, a
        /// status string and an exception or null.
        /// </summary>
        public ContainerControl Sender;
        public Delegate SenderDelegate;
        /// <summary>
        /// UpdatesDetails[i] is written to UpdatesFilenames[i] and described by
        /// ServerUpdateInfo.VersionChoices[i]; the code indexes all three with the same i, so they
        /// need the same order and at least the same length.
        /// </summary>
        public UpdateDetails[] UpdatesDetails;
        private ServerFile m_ServerUpdateInfo;
        public string[] UpdatesFilenames;
        private string m_ServerFilename;
        private string TempDirectory;
        /// <summary>
        /// CreateCatchAllUpdate marks the last entry of UpdatesDetails as an update built without
        /// patches.
        /// </summary>
        public bool CompressServerFile, OptimizeNETAssemblies, DeltaCompressionEnabled, CreateCatchAllUpdate;
        
        /// <summary>
        /// Cast to the zip library's CompressionLevel enum in SaveUpdateFile; DeltaCompressionLevel
        /// is passed straight to the delta encoder.
        /// </summary>
        public int ZipCompressionLevel = 7;
        public int DeltaCompressionLevel = 7;

        /// <summary>
        /// Names patch files in TempDirectory as 0, 1, 2 and so on; it is not reset between
        /// updates, so patch names are unique across the whole build.
        /// </summary>
        private long PatchFileOn;

        /// <summary>
        /// Whole build steps and steps within the current one, combined by ReportStatus into one
        /// percentage.
        /// </summary>
        private int TotalBuildSteps, BuildStepOn;
        private int TotalSubSteps, SubStepOn;

        /// <summary>
        /// Non-null only after SetPrivateRSASignKey; its presence makes SaveServerFile sign each
        /// update instead of storing an Adler-32 checksum.
        /// </summary>
        private RSAPKCS1SignatureFormatter RSAFormatter;

        public string ServerFilename
        {
            get { return m_ServerFilename; }
            set { m_ServerFilename = value; }
        }

        internal ServerFile ServerUpdateInfo
        {
            get { return m_ServerUpdateInfo; }
            set { m_ServerUpdateInfo = value; }
        }

        public UpdateBuilder(ContainerControl sender, Delegate senderDelegate)
        {
            Sender = sender;
            SenderDelegate = senderDelegate;
        }

        /// <summary>
        /// Static pass-through to the delta encoder; the cancellation callback is handed to the
        /// encoder along with the file paths.
        /// </summary>
        public static void DeltaEncode(DeltaDLLProgress deltaProgress, IsCancelledDelegate isCancelled, string fileOldSource, string fileNewSource, string fileDest, int compressionLevel)
            => DeltaCompress.Encode(deltaProgress, isCancelled, fileOldSource, fileNewSource, fileDest, compressionLevel);

        /// <summary>
        /// Writes update index as a zip: every non-deleted file either as its delta patch or as the
        /// full new file, plus the serialized details as updtdetails.udt. Any failure is rethrown
        /// wrapped with the zip's file name.
        /// </summary>
        private void SaveUpdateFile(int index)
        {
            // Patch file names already stored in this zip, so a patch shared by several entries is
            // stored once.
            Hashtable savedPatches = new Hashtable();

            // One sub-step per file entry plus one for the details entry; Zip_SaveProgress drives
            // SubStepOn during Save.
            TotalSubSteps = UpdatesDetails[index].UpdateFiles.Count + 1;
            SubStepOn = 0;

            try
            {
                //Make sure the old update files is deleted *before* creating the zip file
                //This makes sure that interruptions don't leave a stale .wya file on the network
                if (File.Exists(UpdatesFilenames[index]))
                    File.Delete(UpdatesFilenames[index]);

                using(ZipFile z = new ZipFile(UpdatesFilenames[index]))
                {
                    z.UseZip64WhenSaving = Zip64Option.AsNecessary;
                    z.UseUnicodeAsNecessary = true;
                    z.CompressionLevel = (CompressionLevel)ZipCompressionLevel;
                    ZipEntry e;

                    //add all patches
                    for (int i = 0; i < UpdatesDetails[index].UpdateFiles.Count; i++, SubStepOn++)
                    {
                        // Deleted files have nothing to ship, though their entry still goes into
                        // updtdetails.udt.
                        if (UpdatesDetails[index].UpdateFiles[i].DeleteFile) continue;

                        string source;

                        if (UpdatesDetails[index].UpdateFiles[i].DeltaPatchRelativePath != null)
                        {
                            string patchName = Path.GetFileName(UpdatesDetails[index].UpdateFiles[i].DeltaPatchRelativePath);

                            // Keyed by file name only; patches made by GeneratePatches get unique
                            // numeric names within a build.
                            if (savedPatches[patchName] != null)
                            {
                                //This delta has already been saved
                                //So, rearrange the directory for the current update
                                UpdatesDetails[index].UpdateFiles[i].DeltaPatchRelativePath = "patches\\" + patchName;
                                continue;
                            }
                            savedPatches.Add(patchName, true);

                            source = UpdatesDetails[index].UpdateFiles[i].DeltaPatchRelativePath;

                            // From here on the entry names the patch's path inside the zip, e.g.
                            // "patches\3" for the temp file 3.
                            UpdatesDetails[index].UpdateFiles[i].DeltaPatchRelativePath = "patches\\" + Path.GetFileName(source);

                            // Added at the zip root, then renamed so the entry sits at its target
                            // path.
                            e = z.AddFile(source, "");
                            e.FileName = UpdatesDetails[index].UpdateFiles[i].DeltaPatchRelativePath;
                        }
                        else
                        {
                            source = UpdatesDetails[index].UpdateFiles[i].Filename;

                            e = z.AddFile(source, "");
                            e.FileName = UpdatesDetails[index].UpdateFiles[i].RelativePath;
                        }

                        // For patches this is the new file's time, which GeneratePatches copied
                        // onto the patch file.
                        e.LastModified = File.GetLastWriteTime(source);
                    }

                    //save the updtDetails with the features chosen
                    e = z.AddEntry("updtdetails.udt", UpdatesDetails[index].Save());
                    e.LastModified = DateTime.Now;
                        
                    // Subscribed only for this Save so progress maps onto this update's sub-steps.
                    z.SaveProgress += Zip_SaveProgress;
                    z.Save();
                    z.SaveProgress -= Zip_SaveProgress;
                }
            }
            catch(Exception ex)
            {
                throw new Exception("Error building the update file \"" + Path.GetFileName(UpdatesFilenames[index]) + "\"", ex);
            }                    
        }

        /// <summary>
        /// Maps zip save progress onto the sub-step counter and names the entry being written.
        /// </summary>
        void Zip_SaveProgress(object sender, SaveProgressEventArgs e)
        {
            SubStepOn = e.EntriesSaved;

            if (e.CurrentEntry != null && e.CurrentEntry.FileName != null)
                ReportStatus("Compressing " + Path.GetFileName(e.CurrentEntry.FileName));
        }

        /// <summary>
        /// Fills each version choice with the size and either a signature or a checksum of its
        /// finished zip, adds registry samples, then writes the server file, optionally wrapped in
        /// a zip. It reads the update zips, so it has to run after every SaveUpdateFile.
        /// </summary>
        private void SaveServerFile()
        {
            try
            {
                // Reports 100 percent with done false: the UI learns the last step is running, not
                // that the build has finished.
                Sender.BeginInvoke(SenderDelegate, 100, false, "Creating server file", null);

                // Exactly one of SignedSHA1Hash or Adler32 is filled per version choice, chosen by
                // whether a signing key was set.
                for (int i = 0; i < UpdatesFilenames.Length; i++)
                {
                    //add the checksum or signature and the file size
                    if (RSAFormatter != null)
                        m_ServerUpdateInfo.VersionChoices[i].SignedSHA1Hash = GetSignedSHA1Hash(UpdatesFilenames[i]);
                    else
                        m_ServerUpdateInfo.VersionChoices[i].Adler32 = GetAdler32(UpdatesFilenames[i]);

                    m_ServerUpdateInfo.VersionChoices[i].FileSize = new FileInfo(UpdatesFilenames[i]).Length;

                    AddRegistrySample(i);
                }

                if (CompressServerFile)
                {
                    // The temp name "0" is also the first patch's name; by now every update zip
                    // that read those patches is already saved.
                    string tempServerName = Path.Combine(TempDirectory, "0");

                    //save it to the temp directory
                    m_ServerUpdateInfo.Save(tempServerName);
                    
                    if (File.Exists(m_ServerFilename))
                        File.Delete(m_ServerFilename);

                    //create the file
                    using (ZipFile z = new ZipFile(m_ServerFilename))
                    {
                        z.CompressionLevel = CompressionLevel.BestCompression;
                        z.AddFile(tempServerName, "");
                        z.Save();
                    }
                }
                else
                    m_ServerUpdateInfo.Save(m_ServerFilename);

            } catch(Exception ex)
            {
                throw new Exception("Error building the server file \"" + Path.GetFileName(m_ServerFilename) + "\"", ex);
            }            
        }
        /// <summary>
        /// Sets the private RSA key, which is used to sign the update files
        /// </summary>
        /// <param name="key">The string value of the RSAParameters for the private key</param>
        public void SetPrivateRSASignKey(string key)
        {
            //get the key
            RSACryptoServiceProvider RSAKey = new RSACryptoServiceProvider();
            // Expects the XML form of RSA parameters; the private part is needed to create
            // signatures.
            RSAKey.FromXmlString(key);

            //create the 'signer'
            RSAFormatter = new RSAPKCS1SignatureFormatter(RSAKey);
            // PKCS#1 v1.5 signatures over a SHA-1 hash, matching what GetSignedSHA1Hash passes in.
            RSAFormatter.SetHashAlgorithm("SHA1");
        }

        

        /// <summary>
        /// Hashes the whole file with SHA-1 and signs the 20-byte hash with the key from
        /// SetPrivateRSASignKey; the file is closed before signing.
        /// </summary>
        private byte[] GetSignedSHA1Hash(string filename)
        {
            byte[] fileHash;

            //hash the update file
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            using (SHA1CryptoServiceProvider SHA1 = new SHA1CryptoServiceProvider())
                fileHash = SHA1.ComputeHash(fs);
            
            //sign the update file's hash value
            return RSAFormatter.CreateSignature(fileHash);
        }

        /// <summary>
        /// Streams the file through Adler-32 in 1024-byte reads. The loop ends at end of file, or
        /// early once canceled is set, in which case the value covers only the bytes read so far.
        /// </summary>
        private long GetAdler32(string fileName)
        {
            Adler32 ad32 = new Adler32();
            int len;

            using(FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                byte[] buff = new byte[1024];

                do
                {
                    len = fs.Read(buff, 0, buff.Length);
                    ad32.Update(buff, 0, len);
                } while(!canceled && len > 0);
            }

            return ad32.Value;
        }

        /// <summary>
        /// Marks non-deleted .exe entries whose relative path does not start with "temp" as .NET
        /// assemblies with their CPU and framework versions, reading each relative path's file at
        /// most once across all updates.
        /// </summary>
        private void CheckNETAssemblies()
        {
            Hashtable checkedAssemblies = new Hashtable();

            foreach (UpdateDetails upd in UpdatesDetails)
                for (int i = 0; i < upd.UpdateFiles.Count; i++)
                {
                    try
                    {
                        // Last four characters, e.g. ".exe"; a name shorter than four characters
                        // throws and the empty catch skips that entry.
                        string extension = upd.UpdateFiles[i].Filename.Substring(
                            upd.UpdateFiles[i].Filename.Length - 4, 4);
                            
                        //if the file is not deleted, an exe files and it isn't in the temp directory
                        //(because we don't add the corflag requiremetns there)
                        if (!upd.UpdateFiles[i].DeleteFile 
                            && extension == ".exe"
                            && upd.UpdateFiles[i].RelativePath.Substring(0, 4) != "temp")
                        {
                            // Cache keyed by RelativePath, so the same install target in several
                            // updates reuses the first update's result.
                            if (checkedAssemblies.Contains(upd.UpdateFiles[i].RelativePath)) // if we already have this assembly
                            {
                                //copy the info that we already have
                                //never read the same file twice
                                AssemblyDetails details = (AssemblyDetails)checkedAssemblies[upd.UpdateFiles[i].RelativePath];

                                upd.UpdateFiles[i].IsNETAssembly = true;
                                upd.UpdateFiles[i].CPUVersion = details.CPUVersion;
                                upd.UpdateFiles[i].FrameworkVersion = details.FrameworkVersion;
                            }
                            else
                            {
                                AssemblyDetails details = AssemblyDetails.FromFile(
                                    upd.UpdateFiles[i].Filename);

                                if (details != null)
                                {
                                    upd.UpdateFiles[i].IsNETAssembly = true;
                                    upd.UpdateFiles[i].CPUVersion = details.CPUVersion;
                                    upd.UpdateFiles[i].FrameworkVersion = details.FrameworkVersion;
                                }

                                // Added even when details is null, so a file that is not an
                                // assembly is not read again either.
                                checkedAssemblies.Add(upd.UpdateFiles[i].RelativePath, details);
                            }
                        }
                    }
                    catch { } // Not critical failures, and rare anyway
                }
        }

        /// <summary>
        /// Adds to the matching version choice at most one cleansed registry change per handled
        /// base key (classes root, current config, local machine, users), taken from the first
        /// change under each; changes under other base keys add nothing.
        /// </summary>
        private void AddRegistrySample(int index)
        {
            bool cc = false, hcr = false, hcu = false, hklm = false;

            foreach(var reg in UpdatesDetails[index].RegistryModifications)
                switch(reg.RegBasekey)
                {
                    case RegBasekeys.HKEY_CLASSES_ROOT:
                        if(!hcr)
                        {
                            CleanseAddReg(reg, index);
                            hcr = true;
                        }
                        break;
                    case RegBasekeys.HKEY_CURRENT_CONFIG:
                        if (!cc)
                        {
                            CleanseAddReg(reg, index);
                            cc = true;
                        }
                        break;
                    case RegBasekeys.HKEY_LOCAL_MACHINE:
                        if (!hklm)
                        {
                            CleanseAddReg(reg, index);
                            hklm = true;
                        }
                        break;
                    case RegBasekeys.HKEY_USERS:
                        if (!hcu)
                        {
                            CleanseAddReg(reg, index);
                            hcu = true;
                        }
                        break;
                }
        }

        /// <summary>
        /// Clones the change so the update's own registry list is untouched, then replaces the
        /// value name, data, kind and operation with fixed placeholders, keeping the other cloned
        /// fields such as the base key.
        /// </summary>
        private void CleanseAddReg(RegChange reg, int index)
        {
            RegChange newReg = (RegChange)reg.Clone();

            newReg.ValueName = "a";
            newReg.ValueData = "b";
            newReg.RegValueKind = RegistryValueKind.String;
            newReg.RegOperation = RegOperations.CreateValue;

            this.m_ServerUpdateInfo.VersionChoices[index].RegChanges.Add(newReg);
        }

        /// <summary>
        /// For each entry whose DeltaPatchRelativePath names an old file: drops the entry if old
        /// and new checksums match, clears the path when delta compression is off so the full file
        /// ships, or encodes a patch into TempDirectory and repoints the path to it. Returns early
        /// on cancellation.
        /// </summary>
        private void GeneratePatches(UpdateDetails details)
        {
            TotalSubSteps = details.UpdateFiles.Count;
            SubStepOn = 0;

            for (int i=0; i< details.UpdateFiles.Count; i++)
            {
                if (canceled)
                    return;

                if (details.UpdateFiles[i].DeltaPatchRelativePath != null)
                {
                    ReportStatus("Creating patch for " + Path.GetFileName(details.UpdateFiles[i].DeltaPatchRelativePath));

                    // Reads the old file; at this point DeltaPatchRelativePath still holds the old
                    // file's path, not a patch.
                    long oldAdler32 = GetAdler32(details.UpdateFiles[i].DeltaPatchRelativePath);

                    if (canceled)
                        return;

                    //used in comparing old file to new file
                    details.UpdateFiles[i].NewFileAdler32 = GetAdler32(details.UpdateFiles[i].Filename);

                    //if the old and new files are the same, then get rid of the patching and replace/copy file commands
                    if (details.UpdateFiles[i].NewFileAdler32 == oldAdler32)
                    {
                        // Unchanged file: the entry is removed and i stepped back so the entry
                        // that moves into slot i is not skipped.
                        details.UpdateFiles.Remove(details.UpdateFiles[i]);
                        i--;
                    }
                    else if (!DeltaCompressionEnabled)
                    {
                        //change the patch info back to the file we were patching.
                        //since we aren't using patches, the patch and new file are the same
                        details.UpdateFiles[i].DeltaPatchRelativePath = null;
                    }
                    else
                    {
                        //make sure again that we haven't been cancelled
                        if (canceled)
                            return;

                        //create the patch from the old to new file.
                        //Patch is saved to TempDirectory and named PatchFileOn
                        DeltaEncode(PatchFileProgress, IsCancelled,
                                    details.UpdateFiles[i].DeltaPatchRelativePath,
                                    details.UpdateFiles[i].Filename,
                                    Path.Combine(TempDirectory, PatchFileOn.ToString()),
                                    DeltaCompressionLevel);

                        // Cancellation is checked before the error flag so a cancelled encode is
                        // not reported as a failure.
                        if (canceled)
                            return;

                        // Checked while DeltaPatchRelativePath still names the old source file.
                        if (errorCreatingDelta)
                            throw new Exception("Failed to create patch from " + details.UpdateFiles[i].DeltaPatchRelativePath +
                                " to " + details.UpdateFiles[i].Filename);

                        //point the DeltaPatchRelativePath to this newly created patch
                        details.UpdateFiles[i].DeltaPatchRelativePath = Path.Combine(TempDirectory, PatchFileOn.ToString());
                        // Gives the patch the new file's write time, which SaveUpdateFile then
                        // stores as the zip entry time.
                        File.SetLastWriteTime(details.UpdateFiles[i].DeltaPatchRelativePath, File.GetLastWriteTime(details.UpdateFiles[i].Filename));

                        PatchFileOn++;
                     }
                }
                // Counted once per loop pass, including passes that remove an entry, so it ends at
                // the original entry count.
                SubStepOn++;
            }
        }

        /// <summary>
        /// ORs one flag per recognized four-character prefix of each file's relative path and each
        /// shortcut's output path, e.g. "base\app.exe" adds BaseDir; unknown prefixes add nothing.
        /// Files with any COM registration setting also add ServiceOrCOMReg.
        /// </summary>
        private static void InstallingToWhichDirs(VersionChoice versChoice, UpdateDetails upDetails)
        {
            foreach (var upFile in upDetails.UpdateFiles)
            {
                string installTo = upFile.RelativePath.Substring(0, 4);

                switch (installTo)
                {
                    case "base":
                        versChoice.InstallingTo |= InstallingTo.BaseDir;
                        break;
                    case "comd":
                        versChoice.InstallingTo |= InstallingTo.CommonDesktop;
                        break;
                    case "coms":
                        versChoice.InstallingTo |= InstallingTo.CommonStartMenu;
                        break;
                    case "coma":
                        versChoice.InstallingTo |= InstallingTo.CommonAppData;
                        break;
                    case "cp86":
                        versChoice.InstallingTo |= InstallingTo.CommonFilesx86;
                        break;
                    case "cp64":
                        versChoice.InstallingTo |= InstallingTo.CommonFilesx64;
                        break;
                    case "syst":
                        versChoice.InstallingTo |= InstallingTo.SysDirx86;
                        break;
                    case "64sy":
                        versChoice.InstallingTo |= InstallingTo.SysDirx64;
                        break;
                    case "root":
                        versChoice.InstallingTo |= InstallingTo.WindowsRoot;
                        break;
                }

                if (upFile.RegisterCOMDll != COMRegistration.NoRegistration) // is COM dll, or a service
                {
                    versChoice.InstallingTo |= InstallingTo.ServiceOrCOMReg;
                }
            }

            // Shortcuts only set directory flags; they never add ServiceOrCOMReg.
            foreach (var shortcut in upDetails.ShortcutInfos)
            {
                switch (shortcut.RelativeOuputPath.Substring(0, 4))
                {
                    case "base":
                        versChoice.InstallingTo |= InstallingTo.BaseDir;
                        break;
                    case "comd":
                        versChoice.InstallingTo |= InstallingTo.CommonDesktop;
                        break;
                    case "coms":
                        versChoice.InstallingTo |= InstallingTo.CommonStartMenu;
                        break;
                    case "coma":
                        versChoice.InstallingTo |= InstallingTo.CommonAppData;
                        break;
                    case "cp86":
                        versChoice.InstallingTo |= InstallingTo.CommonFilesx86;
                        break;
                    case "cp64":
                        versChoice.InstallingTo |= InstallingTo.CommonFilesx64;
                        break;
                    case "syst":
                        versChoice.InstallingTo |= InstallingTo.SysDirx86;
                        break;
                    case "64sy":
                        versChoice.InstallingTo |= InstallingTo.SysDirx64;
                        break;
                    case "root":
                        versChoice.InstallingTo |= InstallingTo.WindowsRoot;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the whole build on the calling thread and reports the end result through the sender
        /// delegate rather than by throwing.
        /// </summary>
        public void RunCreateUpdateFiles()
        {
            // A background thread does not keep the process alive if the UI closes mid-build.
            Thread.CurrentThread.IsBackground = true;

            // Named from day, month, second and millisecond of the current time, e.g. 15th March
            // at 42.123 seconds gives "wyup150342123".
            TempDirectory = Path.Combine(Path.GetTempPath(), "wyup" + DateTime.Now.ToString("ddMMssfff"));
            Directory.CreateDirectory(TempDirectory);

            // One patch step per update except a catch-all, plus one save step per update, e.g. 3
            // updates with a catch-all: 3*2 - 1 = 5. The server file step reports its own 100
            // percent through SaveServerFile.
            TotalBuildSteps = UpdatesDetails.Length*2 - (CreateCatchAllUpdate?1:0);
            BuildStepOn = 0;

            try
            {
                if (OptimizeNETAssemblies && !canceled)
                    CheckNETAssemblies();

                for (int i = 0; i < UpdatesDetails.Length; i++)
                {
                    //make sure the output directory is there
                    if (!Directory.Exists(Path.GetDirectoryName(UpdatesFilenames[i])))
                        Directory.CreateDirectory(Path.GetDirectoryName(UpdatesFilenames[i]));

                    //don't create patches for the catch-all update
                    if (i != UpdatesDetails.Length - (CreateCatchAllUpdate ? 1 : 0))
                    {
                        // With CreateCatchAllUpdate the compared value is Length - 1, the last
                        // index, which is skipped; without it the value is Length, which no index
                        // reaches, so every update gets patches.
                        GeneratePatches(UpdatesDetails[i]);

                        BuildStepOn++;
                    }

                    // Skipped on cancel, and the break below then stops before this update is
                    // saved.
                    if (!canceled)
                        InstallingToWhichDirs(m_ServerUpdateInfo.VersionChoices[i], UpdatesDetails[i]);

                    if (canceled)
                        break;

                    SaveUpdateFile(i);

                    BuildStepOn++;
                }

                if (!canceled)
                {
                    // Goes last because it needs the sizes and hashes of the saved zips.
                    SaveServerFile();
                    BuildStepOn++;
                }
            }
            catch (Exception ex)
            {
                // On any failure each output is deleted, ignoring delete errors, so no partial set
                // of update files remains.
                foreach (string s in UpdatesFilenames)
                    try
                    {
                        File.Delete(s);
                    }
                    catch { }

                try
                {
                    File.Delete(m_ServerFilename);
                }
                catch { }

                Directory.Delete(TempDirectory, true);

                // done is true and the exception is handed to the UI instead of being rethrown.
                Sender.BeginInvoke(SenderDelegate, 100, true, "Error occurred while building the files", ex);
                return;
            }

            // Temp files, including patches, are removed on both success and cancellation.
            Directory.Delete(TempDirectory, true);

            // A cancelled build also leaves no outputs; zips written before the cancel are deleted
            // too.
            if (canceled)
            {
                foreach (string s in UpdatesFilenames)
                    try
                    {
                        File.Delete(s);
                    }
                    catch { }

                try
                {
                    File.Delete(m_ServerFilename);
                }
                catch { }
            }

            Sender.BeginInvoke(SenderDelegate, 100, true, canceled ? "Building the updates was cancelled" : "Updates built successfully", null);
        }

        /// <summary>
        /// Only requests a stop; the build thread notices at its next check, and
        /// RunCreateUpdateFiles then deletes the outputs and reports the cancellation.
        /// </summary>
        public void Cancel()
        {
            canceled = true;
        }

        /// <summary>
        /// Passed to the delta encoder as its cancellation callback.
        /// </summary>
        public bool IsCancelled()
        {
            return canceled;
        }

        private void ReportStatus(string status)
        {
            // Each whole step counts for 100/TotalBuildSteps and the current step's fraction fills
            // part of the next. E.g. BuildStepOn 2, TotalBuildSteps 5, SubStepOn 3 of 4: 200/5 =
            // 40, plus (300/4)/5 = 75/5 = 15, giving 55; integer division truncates at each stage.
            Sender.BeginInvoke(SenderDelegate, BuildStepOn * 100 / TotalBuildSteps + (SubStepOn * 100 / TotalSubSteps) / TotalBuildSteps, false, status, null);
        }

        /// <summary>
        /// Only the error flag is used; percent and done are ignored, so patch creation does not
        /// move the progress bar itself.
        /// </summary>
        private void PatchFileProgress(int percentDone, bool done, bool error)
        {
            if (error)
            {
                errorCreatingDelta = true;
                return;
            }
        }
    }
}
