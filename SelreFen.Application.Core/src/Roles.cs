using System;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// Who restores the factory settings of an application (IApplication.FactoryRestore).
    /// </summary>
    public enum Roles
    {
    }

    /// <summary>
    /// Who calibrates, and so which calibration data (user or factory) are read and written. User,
    /// USER and Customer name the same data, as do Factory and FACTORY; the service roles each open
    /// their own maintenance page.
    /// </summary>
    public enum CalibrationRole
    {
        User = 0,
        USER = User,
        Customer = User,

        Factory = 1,
        FACTORY = Factory,

        AI = 2,
        Tuning = 3,
        Technician = 4,
        Engineer = 5
    }
}
