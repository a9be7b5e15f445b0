/*
 * Packs three flags into a ushort: bit 1 (value 2) is Logable, bit 2 (value 4) is Diagnosable and
 * bit 3 (value 8) is Promptable. Each getter masks its bit, and each setter goes through SetBit or
 * ClearBit.
 */
namespace SelreFen.Application.ExceptionV2
{
    public struct TExceptionOption
    {
        private ushort _Flag;
        public ushort Flag
        {
            get { return _Flag; }
            private set { _Flag = value; }
        }
        public bool Logable
        {
            get { return (_Flag & (1 << 1)) == (1 << 1); }
            set
            {
                if (value)
                    SetBit(ref _Flag, 1);
                else
                    ClearBit(ref _Flag, 1);
            }
        }
        public bool Diagnosable
        {
            get { return (_Flag & (1 << 2)) == (1 << 2); }
            set
            {
                if (value)
                    SetBit(ref _Flag, 2);
                else
                    ClearBit(ref _Flag, 2);
            }
        }
        public bool Promptable
        {
            get { return (_Flag & (1 << 3)) == (1 << 3); }
            set
            {
                if (value)
                    SetBit(ref _Flag, 3);
                else
                    ClearBit(ref _Flag, 3);
            }
        }

        private TExceptionOption(ushort flag)
        {
            this._Flag = flag;
        }

        /// <summary>
        /// Starts with all bits set, so only the three flag bits can end up clear; for example,
        /// (false, true, true) gives Flag 0xFFFD.
        /// </summary>
        public TExceptionOption(bool logable, bool diagable, bool promptable)
            : this(0xFFFF)
        {
            this.Logable = logable;
            this.Diagnosable = diagable;
            this.Promptable = promptable;
        }

        private void SetBit(ref ushort value, ushort bit)
        {
            value |= (ushort)(1 << bit);
        }

        /// <summary>
        /// The cast keeps the low 16 bits of the negative int mask; bit 2, for example, gives
        /// 0xFFFB.
        /// </summary>
        private void ClearBit(ref ushort value, ushort bit)
        {
            value &= (ushort)(~(1 << bit));
        }

        /// <summary>
        /// With every bit set, all three flags are true, whereas default(TExceptionOption) has Flag
        /// 0 and all three false.
        /// </summary>
        static public TExceptionOption Default = new TExceptionOption(0xFFFF);
    }
}
