namespace VALDENOR.Windows.Forms
{
    /// <summary>
    /// Called when a modaless form closes: the form (or what it edited) and whether it was confirmed.
    /// </summary>
    public delegate void ModalessFormResultDelegate(object entity, bool result);
}
