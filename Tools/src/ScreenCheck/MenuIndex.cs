namespace Tools.ScreenCheck
{
    /// <summary>
    /// The test slots of MainForm.WriterTestStatus, in the order the menu publishes them to shared memory.
    /// </summary>
    public enum MenuIndex
    {
        DeadPixelTest = 0,
        AudioTest = 2,
        LightTest = 3,
        LANTest = 5,
        BluetoothTest = 6,
    }
}
