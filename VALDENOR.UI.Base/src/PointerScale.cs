/*
 * Carries one text label together with the position and size of the box it belongs to. Values are
 * stored as given by the constructor and properties, with no range checks, so negative or zero
 * sizes pass through unchanged.
 */
using VALDENOR.Module;
using VALDENOR.Windows.Controls;
using SelreFen.Application.Core;
using System.Windows.Forms;
using VALDENOR.Resources;
using SelreFen.Conversion;
using VALDENOR.Core;
using SelreFen.IO.Profile;
using VALDENOR.Module.Channels;

using VALDENOR.Module.Pressure;
using VALDENOR.UI.Base.Components;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Electricity;

namespace VALDENOR.UI.Base
{
    internal class PointerScale
    {
        private string _scaleStr;

        public string ScaleStr
        {
            get { return _scaleStr; }
            set { _scaleStr = value; }
        }
        private int _x;

        public int X
        {
            get { return _x; }
            set { _x = value; }
        }
        private int _y;

        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }
        private int _width;

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }
        private int _height;

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }
        /// <summary>
        /// Arguments map in order to the label text, then x, y, width and height; nothing is
        /// derived from them.
        /// </summary>
        public PointerScale(string str, int x, int y, int width, int height)
        {
            _scaleStr = str;
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }


    }
}
