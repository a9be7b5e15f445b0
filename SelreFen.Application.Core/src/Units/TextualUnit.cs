using System;
using VALDENOR.Documenting.Common;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// A unit that is only a text the user typed (e.g. "%" or "m3/h" of a scaled reading). All
    /// textual units share the id 2000; the text is the name.
    /// </summary>
    public class TextualUnit : Unit
    {
        public const int TextualUnitId = 2000;

        public TextualUnit(string text)
            : base(TextualUnitId, text, text, text, DIUnitType.Textual)
        {
        }
    }
}
