namespace SelreFen.Protocols.UWP
{
    /// <summary>
    /// SelreFen_UWPProtocol 예외 표시
    /// </summary>
    public class PackageException : System.Exception
    {
        /// <summary>
        /// 예외 상황 처리
        /// </summary>
        public PackageState PackageState { get; private set; }

        /// <summary>
        /// The message is the enum name, so catch sites can also switch on PackageState.
        /// </summary>
        public PackageException(PackageState packageState) : base(packageState.ToString()) { this.PackageState = packageState; }
    }
}
