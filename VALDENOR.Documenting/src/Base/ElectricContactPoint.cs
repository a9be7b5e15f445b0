/*
 * Holds a contact point as a normal value with a lower and an upper value, set either directly or
 * by copying the three matching values from a DIElectricContactPoint data-interface object.
 */
using VALDENOR.Documenting.DataInterface.Base;

namespace VALDENOR.Documenting.Base
{
    public class ElectricContactPoint
    {
        private double _contactValue;    //Normal value
        private double _contactLower;  //Lower value
        private double _contactUpper; //Upper value

        public double ContactValue
        {
            get => _contactValue;
            set => _contactValue = value;
        }

        public double ContactLower
        {
            get => _contactLower;
            set => _contactLower = value;
        }

        public double ContactUpper
        {
            get => _contactUpper;
            set => _contactUpper = value;
        }

        public ElectricContactPoint(double value, double lower, double upper)
        {
            ContactValue = value;
            ContactLower = lower;
            ContactUpper = upper;
        }

        /// <summary>
        /// Chains to the three-value constructor, so both ways of building a point assign the
        /// properties in the same order.
        /// </summary>
        public ElectricContactPoint(DIElectricContactPoint diPoint): this(diPoint.ContactValue, diPoint.ContactLower, diPoint.ContactUpper)
        {
        }
    }
}
