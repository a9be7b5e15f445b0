/*
 * Reads a CSV file by record number over a stream that stays open. A single forward-only reader
 * tracks which record it will return next. A request that starts at or after that point reads
 * forward from there; a request that starts earlier seeks back to the beginning and starts a new
 * reader first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VALDENOR.Core
{
    /// <summary>
    /// 按记录（行）分页读取结果 CSV 文件：记录 0 为表头行，各字段由调用者按分隔符拆分。
    /// 文件在读取器的生命期内保持打开，Dispose 时关闭。
    /// </summary>
    public class CSVReader : IDisposable
    {
        private readonly Stream _stream;
        private readonly Encoding _encoding;
        private StreamReader _reader;
        // 下一次 ReadLine 得到的记录序号
        private int _position;

        public CSVReader(Stream stream, Encoding encoding)
        {
            _stream = stream;
            _encoding = encoding;
            Rewind();
        }

        private void Rewind()
        {
            _stream.Seek(0, SeekOrigin.Begin);
            // A new reader is needed after seeking because StreamReader buffers ahead. With
            // detectEncodingFromByteOrderMarks true, a byte order mark in the file overrides the
            // encoding that was passed in.
            _reader = new StreamReader(_stream, _encoding, true);
            _position = 0;
        }

        /// <summary>
        /// 从记录 start 起最多 count 条记录；文件末尾之后的部分不返回。
        /// </summary>
        public List<string> GetRecords(int start, int count)
        {
            List<string> records = new List<string>();
            // The reader can only move forward, so an earlier start means rereading from record 0.
            if (start < _position)
                Rewind();
            while (_position < start && _reader.ReadLine() != null)
                _position++;
            string line;
            // If the file ended before start, _position is left below start, this condition fails
            // at once, and the result is empty. Example: with 5 records, GetRecords(10, 3) stops
            // at _position 5 and returns nothing.
            while (_position == start + records.Count && records.Count < count && (line = _reader.ReadLine()) != null)
            {
                records.Add(line);
                _position++;
            }
            return records;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
