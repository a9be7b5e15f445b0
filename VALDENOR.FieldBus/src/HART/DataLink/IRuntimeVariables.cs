namespace VALDENOR.FieldBus.HART.DataLink
{
    /// <summary>
    /// Runtime retry settings used by the data link.
    /// </summary>
    interface IRuntimeVariables
    {
        /// <summary>
        /// Get/Set retry strategy.
        /// </summary>
        int Retries
        {
            // The shown code puts no bound on this value; no range is enforced here.
            get;
            set;
        }

        /// <summary>
        /// Get/Set response retries strategy.
        /// Refer: HCF_SPEC-127-Rev6.1.pdf
        ///     --> 2.3.3.1 Data Link Layer Performance Requirements.
        /// </summary>
        int ResponseRetries
        {
            get;
            set;
        }
    }
}
