/*
 * Checks that Converter.Deserialize fills private fields named after the JSON keys plus the given
 * "_" prefix, since the types here expose only getters. Keys absent from the JSON leave the field
 * initializers in place, and enum values are accepted either as names or as numbers.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using SelreFen.JSON;
using Xunit;

namespace VALDENOR.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// The values are explicit and skip 2, so a numeric value must map by value, not by
        /// position.
        /// </summary>
        enum Mode { None = 0, CopyFile = 1, DeleteFile = 3 }

        /// <summary>
        /// Struct elements inside a list are filled as well, through their private fields.
        /// </summary>
        struct Item
        {
            private string _Path;
            private Mode _Mode;
            public string Path { get { return _Path; } }
            public Mode Mode { get { return _Mode; } }
        }

        class Options
        {
            private bool _ShowResult = true;
            private ushort _PID = 206;
            private List<Item> _Items;
            public bool ShowResult { get { return _ShowResult; } }
            public ushort PID { get { return _PID; } }
            public List<Item> Items { get { return _Items; } }
        }

        [Fact]
        public void KeysFillThePrefixedFieldsAndAbsentKeysKeepDefaults()
        {
            // PID is left out of the JSON, so its initializer of 206 must survive. Mode appears
            // once as a name and once as a number.
            string json = "{\"ShowResult\":false,\"Items\":[{\"Path\":\"\\\\App\",\"Mode\":\"DeleteFile\"},{\"Path\":\"b\",\"Mode\":1}]}";
            Options options = Converter.Deserialize<Options>(new MemoryStream(Encoding.UTF8.GetBytes(json)), "_");

            Assert.False(options.ShowResult);
            Assert.Equal(206, options.PID);
            Assert.Equal(2, options.Items.Count);
            Assert.Equal("\\App", options.Items[0].Path);
            Assert.Equal(Mode.DeleteFile, options.Items[0].Mode);
            // The number 1 maps to CopyFile.
            Assert.Equal(Mode.CopyFile, options.Items[1].Mode);
        }
    }
}
