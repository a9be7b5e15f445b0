/*
 * Writes diagnosis records as text lines, with every write serialized through a lock. In append
 * mode, each write first checks log.txt against a size limit. Once the file reaches that limit, it
 * is moved to a numbered backup and a fresh log.txt is started. The backup number cycles through 1
 * to the configured count and is persisted through DiagnosisParams.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;


namespace VALDENOR.Diagnosis.Log
{
    public class DiagnosisLogger : IDisposable
    {
        private string _fileName = string.Empty;
        public string FileName { get { return this._fileName; } }
        protected StreamWriter _Writer = StreamWriter.Null;
        protected object _writerLocker = new object();

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private bool disposed = false;
        /// <summary>
        /// Calling Dispose a second time does nothing. When called from the finalizer, it only sets
        /// the disposed flag and leaves the managed writer alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            if (disposing)
            {
                if (_Writer != null && _Writer != StreamWriter.Null)
                {
                    _Writer.Close();
                    _Writer.Dispose();
                    _Writer = StreamWriter.Null;
                }

                this._fileName = string.Empty;
            }

            disposed = true;
        }

        ~DiagnosisLogger() {
            Dispose(false);
        }
        private DiagnosisLogger() { }
        internal DiagnosisLogger(string fileName)
        {
            this._fileName = fileName;
            // Only the part before the last backslash is treated as a directory, so a bare name
            // with no backslash creates no directory.
            int firstIdx = fileName.LastIndexOf(@"\");                        
            if( firstIdx != -1 )
            {
                string name = fileName.Substring(0, firstIdx);
                if (!Directory.Exists(name))
                {
                    Directory.CreateDirectory(name);
                }
            }
            //!< 仅追加模式下需要
            if (File.Exists(fileName))
            {
                FileInfo fInfo = new FileInfo(fileName);
                if ((fInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    fInfo.Attributes = fInfo.Attributes & ~FileAttributes.ReadOnly;
                }
            }
            _Writer = new StreamWriter(fileName, true, Encoding.UTF8);
            _Writer.AutoFlush = true;
        }

        protected bool _isAppend = false;
        protected int _fileNum = 2;
        protected long _fileSize = 1024 * 100; // 每次追加100K
        protected string _fileDir = string.Format(@"{0}\Log", Core.FilePath.Profiles_Diagnosis);
        internal DiagnosisLogger(string fileDir, int fileNum, long fileSize, bool isAppend)
        {
            // A stored index at or above fileNum is reset to 0, because AppendFile skips rolling
            // whenever the index exceeds fileNum.
            if(!(DiagnosisParams.NotificationRollBackupIndex < fileNum)) DiagnosisParams.NotificationRollBackupIndex = 0;

            _isAppend = isAppend;
            _fileNum = fileNum;
            _fileSize = fileSize;
            _fileDir = fileDir;
            if (!Directory.Exists(fileDir))
                Directory.CreateDirectory(fileDir);

            string fileName = string.Format(@"{0}\log.txt", fileDir);
            this._fileName = fileName;

            //!< 仅追加模式下需要
            if (File.Exists(fileName))
            {
                FileInfo fInfo = new FileInfo(fileName);
                if ((fInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    fInfo.Attributes = fInfo.Attributes & ~FileAttributes.ReadOnly;
                }
            }

            // 不使用默认编码，会带BOM编码
            Encoding encode = new UTF8Encoding();
            _Writer = new StreamWriter(fileName, true, encode);
            _Writer.AutoFlush = true;
        }

        protected virtual string InternalFormat(DateTime dt, ushort code, string msg, string causes, string solution)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(dt.ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo));
            // Fields are separated by a non-breaking space (U+00A0), so ordinary spaces inside the
            // message, causes or solution do not look like separators.
            builder.Append('\u00A0');
            builder.Append(code);
            builder.Append('\u00A0');
            builder.Append(msg);
            builder.Append('\u00A0');
            builder.Append(causes);
            builder.Append('\u00A0');
            builder.Append(solution);

            return builder.ToString();
        }

        public virtual void LogFunc(DiagnosisLog fLog)
        {
            lock (_writerLocker)
            {
                // Rolling happens inside the lock and before the write, so when the old file has
                // reached the limit, the new line goes into a fresh log.txt.
                if (_isAppend) AppendFile();
                _Writer.WriteLine(InternalFormat((DateTime)fLog.Datetime, fLog.ErrorCode, fLog.ErrorMsg, fLog.ErrorCauses, fLog.ErrorSolution));
            }
        }

        public void Clear()
        {
            lock(_writerLocker)
            {
                _Writer.Close();
                _Writer.Dispose();

                // The whole directory is deleted recursively, backups included. The persisted
                // backup index is not reset.
                if (Directory.Exists(_fileDir)) Directory.Delete(_fileDir, true);
                if (!Directory.Exists(_fileDir)) Directory.CreateDirectory(_fileDir);

                _fileName = string.Format(@"{0}\log.txt", _fileDir);

                _Writer = new StreamWriter(_fileName, false, Encoding.UTF8);
                _Writer.AutoFlush = true;
            }
        }
        /// <summary>
        /// 日志大小超过 _fileSize 就重新创建一个新的日志文件 
        /// </summary>
        protected void AppendFile()
        {
            FileInfo fInfo = new FileInfo(_fileName);
            // Example with _fileNum 2: the index goes from 0 to 1 (log1.txt), then to 2
            // (log2.txt). At the next roll it equals _fileNum, so it is reset to 0 and incremented
            // back to 1, and log1.txt is overwritten.
            if (!(fInfo.Length < _fileSize)) {
                if (!(DiagnosisParams.NotificationRollBackupIndex > _fileNum))
                {
                    if (!(DiagnosisParams.NotificationRollBackupIndex < _fileNum)) DiagnosisParams.NotificationRollBackupIndex = 0;

                    DiagnosisParams.NotificationRollBackupIndex++;
                    string newFileName = string.Format(@"{0}\log{1}.txt", _fileDir, DiagnosisParams.NotificationRollBackupIndex);

                    if ( File.Exists(newFileName))
                        File.Delete(newFileName);

                    // The writer must be closed before MoveTo, since it holds log.txt open. An
                    // older backup with the same name is deleted first because MoveTo does not
                    // overwrite.
                    _Writer.Close();
                    fInfo.MoveTo(newFileName);

                    Encoding encode = new UTF8Encoding(false);
                    // _fileName still names log.txt, so a new empty file is created there with a
                    // BOM-less encoding.
                    _Writer = new StreamWriter(_fileName, false, encode);
                    _Writer.AutoFlush = true;
                }
            }
                
        }
    }
}
