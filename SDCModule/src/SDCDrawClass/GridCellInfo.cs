namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// One cell of a grid: either plain text or a draw object for a variable, with its label
    /// state and mask bits and how it is edited (0 variable, -1 bit-enum, 1 index).
    /// </summary>
    public struct GridCellInfo
    {
        public string CellText;
        public object CellBaseData;
        public uint State;
        public uint Mask;
        public int CellEditType;
    }
}
