#region Namespace

using System;
using System.Collections.Generic;

#endregion

namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// Custom Unit Info colletion like integration time unit etc.
    /// </summary>    
    public class CustomUnitCollection
    {
        #region Constructor

        /// <summary>
        /// Intializes Test Unit collection.
        /// </summary>
        public CustomUnitCollection()
        {
            units = new List<UnitInfo>();
            // One pattern slot per UnitType value, indexed by its integer value. A UnitType above
            // 10 would go out of range in GetUnitRegexExpression.
            unitRegexExpression = new string[11];
            for (int i = 0; i < unitRegexExpression.Length; i++)
            {
                unitRegexExpression[i] = String.Empty;
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// Get test units count of current collection.
        /// </summary>
        public int Count
        {
            get { return units.Count; }
        }

        #endregion

        #region Helper Method

        /// <summary>
        /// Get regex patterm of requested unit collection.
        /// </summary>   
        public string GetUnitRegexExpression(UnitType unitType)
        {
            // Optional group: spaces, one of the unit alternatives, spaces. With an empty slot the
            // inner group matches the empty string, so a number without a unit still matches.
            string regexExpression = @"([ ]*(" + unitRegexExpression[(int)unitType] + @")[ ]*)?";
            return regexExpression;
        }

        /// <summary>
        /// Adds a unit and its name to the pattern of its unit type.
        /// </summary>
        public void Add(UnitInfo unit)
        {
            units.Add(unit);
            if (unit.Type != UnitType.None)
            {
                string name = System.Text.RegularExpressions.Regex.Escape(unit.Name);
                unitRegexExpression[(int)unit.Type] += (unitRegexExpression[(int)unit.Type].Length == 0 ? "" : "|") + name;
            }
        }

        /// <summary>
        /// Remove all units from collection.
        /// </summary>        
        public void Clear()
        {
            units.Clear();
        }

        /// <summary>
        /// Removes unit by specified index point
        /// </summary>
        /// <returns>true if unit remove from collection
        ///          false unable to remove unit.
        /// </returns>       
        public bool RemoveAt(int index)
        {
            // Out-of-range indexes return false instead of throwing, unlike GetOne.
            if (index < 0 || index >= units.Count)
            {
                return false;
            }
            units.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Removes unit by matching unit name.
        /// </summary>        
        public bool RemoveByName(string unitName)
        {
            // If the name is absent, FindByName returns a new UnitInfo that is not in the list, so
            // Remove returns false.
            UnitInfo unit = FindByName(unitName);
            return units.Remove(unit);
        }

        /// <summary>
        /// Removes unit collection by matching unit type.
        /// </summary>        
        public int RemoveByType(UnitType unitType)
        {
            // The matches are copied to an array first, so removing them does not change the list
            // being iterated.
            UnitInfo[] factedUnitList = FindByType(unitType);
            foreach (UnitInfo unit in factedUnitList)
            {
                units.Remove(unit);
            }
            return factedUnitList.Length;
        }

        /// <summary>
        /// Check if unit name is already exisit in the collection.
        /// </summary>
        /// <param name="unitName">unit name to check the exisit in collection.</param>
        /// <returns>true when unit name found already exist in collection.</returns>        
        public bool Contains(String unitName)
        {
            for (int i = 0; i < units.Count; i++)
            {
                // Names are matched case-insensitively, the same way as in FindByName.
                if (String.Equals(unitName, units[i].Name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Search unit info by name.
        /// </summary>
        /// <param name="unitName">unit Name to be search.</param>
        /// <returns>If search fails returns empty unitInfo</returns>        
        public UnitInfo FindByName(String unitName)
        {
            for (int i = 0; i < units.Count; i++)
            {
                if (String.Equals(unitName, units[i].Name, StringComparison.OrdinalIgnoreCase))
                {
                    return units[i];
                }
            }
            // A miss returns a fresh empty UnitInfo, never null. Callers cannot tell a miss from a
            // match by a null check.
            UnitInfo UnitInfo = new UnitInfo();
            return UnitInfo;
        }

        /// <summary>
        /// Search unit collection by unit type.
        /// </summary>
        /// <param name="unitType">Unit Type to be search.</param>
        /// <returns>returns collections matched to specified unit type</returns>
        public UnitInfo[] FindByType(UnitType unitType)
        {
            List<UnitInfo> foundUnits = new List<UnitInfo>();
            for (int i = 0; i < units.Count; i++)
            {
                if (unitType == units[i].Type)
                {
                    foundUnits.Add(units[i]);
                }
            }
            return foundUnits.ToArray();
        }

        #region Get
        /// <summary>
        /// Individual test unit based on index.
        /// </summary>
        /// <param name="index">number 0-based index</param>
        /// <returns>UnitInfo object</returns>
        public UnitInfo GetOne(Int32 index)
        {
            // Throws ArgumentOutOfRangeException for a bad index.
            return units[index];
        }

        /// <summary>
        /// Gets all test units in the collection.
        /// </summary>
        /// <returns>Arrays of UnitInfo</returns>
        public UnitInfo[] GetAll()
        {
            return units.ToArray();
        }
        #endregion

        #endregion

        #region Private field

        private List<UnitInfo> units;
        private string[] unitRegexExpression;

        #endregion
    }
}
