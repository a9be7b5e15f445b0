/*
 * Translates HART device-description labels and error texts through the string resources, using a
 * "HART_" or "HART_Error_" prefix and falling back to the raw text when no translation is found.
 * It also builds the list of primary-variable units that a HART device offers. Each code in the
 * unit parameter's table is mapped to a system unit id and parsed into a Unit. The code is kept
 * when its unit type suits the device category: pressure units for pressure devices, and
 * temperature or electric units for temperature devices. For any other category, units of the
 * default HART category come first and all remaining units follow. The display-table method
 * returns labels (built with GetDDLabel), a map from list position to code, and the current
 * selection; the other method returns only Unit objects.
 */
using System;
using System.Collections.Generic;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Resources;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.FieldBus.HARTDD.Parser;
using VALDENOR.FieldBus.HARTDD;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.Common;

using SelreFen.Application.Core;
using SelreFen.IO.Log;

namespace VALDENOR.Module.Electricity.HartHelper
{
    public static class HartUtils
    {
        /// <summary>
        /// Looks up the translation under "HART_" plus the label. If there is none, or the lookup
        /// returns the key itself, underscores become spaces. Example: "Upper_Range" becomes "Upper
        /// Range".
        /// </summary>
        public static string GetDDLabel(string label)
        {
            // Null or empty labels return an empty string before any key is built, so "HART_"
            // alone is never looked up.
            if (string.IsNullOrEmpty(label)) return string.Empty;

            var key = string.Format("HART_{0}", label);
            var value = StringsManager.GetString(key);
            // Comparing against the key catches a lookup that returns its own key for a missing
            // entry, so only a real translation is trimmed and returned.
            if (string.IsNullOrEmpty(value) || key == value)
                return label.Replace("_", " ");
            else
                return value.Trim();
        }

        /// <summary>
        /// Returns an empty string if any argument is null. Otherwise it returns the translated
        /// response description, or the raw description.
        /// </summary>
        public static string GetErrorMessage(HartDDDevice device, HartError error, ICommand command)
        {
            string message = string.Empty;

            // All three arguments are required because the response code depends on both the
            // device and the command that produced the error.
            if (device != null && error != null && command != null)
            {
                ResponseCode rc = device.GetResponseCode(error, command);
                // When no translation is found, the raw description is returned untrimmed, while a
                // found translation is trimmed. Unlike the single-argument overload, a lookup
                // result equal to the key is not treated as missing here.
                message = StringsManager.GetString("HART_Error_" + rc.Description);
                if (string.IsNullOrEmpty(message))
                    return rc.Description;
                else
                    return message.Trim();
            }

            return message;
        }

        public static string GetErrorMessage(HartError error)
        {
            // error must not be null, because its Message is read directly to build the key.
            string key = "HART_Error_" + error.Message;
            string message = StringsManager.GetString(key);
            // This uses the same fallback test as GetDDLabel, but the raw message keeps its
            // underscores and is not trimmed.
            message = (string.IsNullOrEmpty(message) || message == key) ? error.Message : message;
            return message;
        }

        /// <summary>
        /// Unlike GetDDLabel, this treats any non-empty lookup result as a translation, even if it
        /// equals the key.
        /// </summary>
        public static string GetString(string key)
        {
            if (string.IsNullOrEmpty(key)) return string.Empty;

            // The "HART_" prefix is added here, so callers pass the bare key, and the fallback
            // replaces underscores in that bare key rather than in the prefixed one.
            var value = StringsManager.GetString("HART_" + key);
            if (!string.IsNullOrEmpty(value))
                return value.Trim();
            else
                return key.Replace("_", " ");
        }

        /// <summary>
        /// Builds the display strings and a map from list position to HART unit code. selectedIndex
        /// stays -1 when the device's current unit is not listed or the table is empty.
        /// </summary>
        public static void GetHartPVUnitDisplayTables(HartDDDevice device, EnumParam pvUnitParam,
            out List<string> choiceStrings, out Dictionary<int, uint> choicesList, out int selectedIndex)
        {

            // Both out collections and selectedIndex are assigned before any check, so a caller
            // gets empty collections and -1 when the device, the parameter or its table is
            // missing.
            choiceStrings = new List<string>();
            choicesList = new Dictionary<int, uint>();

            selectedIndex = -1;
            // i counts accepted units and is the next position in choiceStrings, which keeps each
            // choicesList key equal to the index of its label.
            int i = 0;

            if (device != null && pvUnitParam != null && pvUnitParam.Tables != null && pvUnitParam.Tables.Count != 0)
            {
                int unit_id = -1;
                Unit unit = null;
                uint id;
                // Choice order follows the order in which Tables.Keys enumerates the codes.
                // Filtering only drops entries and never reorders them.
                switch (device.DeviceCategory)
                {
                    case HDeviceCategory.Temperature:
                        {
                            foreach (var data in pvUnitParam.Tables.Keys)
                            {
                                id = data;
                                // unit_id is reset after each entry so an unmapped code cannot
                                // inherit the previous entry's system unit.
                                HUnitMaps.GetSystemUnitId((ushort)id, ref unit_id);
                                unit = Unit.ParseText(unit_id.ToString());
                                // Example: for table codes A, B and C on a temperature device,
                                // where B maps to a pressure unit, choiceStrings becomes [label A,
                                // label C] and choicesList becomes {0: A, 1: C}. If the device's
                                // current value is C, selectedIndex becomes 1.
                                if (unit is ElectricUnit || unit is TemperatureUnit)
                                {
                                    choiceStrings.Add(GetDDLabel(pvUnitParam.Tables[id]));
                                    choicesList.Add(i, id);
                                    if (id == pvUnitParam.Value) { selectedIndex = i; }
                                    i++;
                                }
                                unit = null;
                                unit_id = -1;
                            }
                            break;
                        }
                    case HDeviceCategory.Pressure:
                        {
                            foreach (var data in pvUnitParam.Tables.Keys)
                            {
                                id = data;
                                HUnitMaps.GetSystemUnitId((ushort)id, ref unit_id);
                                unit = Unit.ParseText(unit_id.ToString());
                                // Pressure devices keep only pressure units, so temperature and
                                // electric codes in the same table are left out of the choices.
                                if (unit is PressureUnit)
                                {
                                    choiceStrings.Add(GetDDLabel(pvUnitParam.Tables[id]));
                                    choicesList.Add(i, id);
                                    if (id == pvUnitParam.Value) { selectedIndex = i; }
                                    i++;
                                }
                                unit = null;
                                unit_id = -1;
                            }
                            break;
                        }
                    default:
                        {
                            var others = new List<string>();
                            var othersList = new Dictionary<int, uint>();
                            foreach (var data in pvUnitParam.Tables.Keys)
                            {
                                id = data;
                                HUnitMaps.GetSystemUnitId((ushort)id, ref unit_id);
                                unit = Unit.ParseText(unit_id.ToString());

                                // For an unknown device category, units matching the default
                                // category come first and the rest are appended after. The others
                                // are keyed by their place among themselves and moved past the
                                // matching units below.
                                if (FieldBus.HART.Hart.DEFAULT_DEVICE_CATEGORY == HDeviceCategory.Pressure)
                                {
                                    if (unit is PressureUnit)
                                    {
                                        choiceStrings.Add(GetDDLabel(pvUnitParam.Tables[id]));
                                        choicesList.Add(i, id);
                                        if (id == pvUnitParam.Value) { selectedIndex = i; }
                                        i++;
                                    }
                                    else
                                    {
                                        others.Add(GetDDLabel(pvUnitParam.Tables[id]));
                                        // Non-matching units are keyed by their count among
                                        // themselves, so the first one gets key 0 whatever its
                                        // place in the table.
                                        othersList.Add(others.Count - 1, id);
                                    }
                                }
                                else
                                {
                                    if (unit is TemperatureUnit || unit is ElectricUnit)
                                    {
                                        choiceStrings.Add(GetDDLabel(pvUnitParam.Tables[id]));
                                        choicesList.Add(i, id);
                                        if (id == pvUnitParam.Value)
                                            selectedIndex = i;
                                        i++;
                                    }
                                    else
                                    {
                                        others.Add(GetDDLabel(pvUnitParam.Tables[id]));
                                        othersList.Add(others.Count - 1, id);
                                    }
                                }

                                unit = null;
                                unit_id = -1;
                            }
                            // "others" are appended after the matching units, so their keys
                            // and the selection among them move up by the matching count i.
                            choiceStrings.AddRange(others.ToArray());
                            // Example: with table order P1, X, P2, Y, where P1 and P2 match, i
                            // ends at 2. X and Y then get keys 2 and 3, after the labels for P1
                            // and P2. If the current value is Y, selectedIndex is 2 + 1 = 3.
                            foreach (var data in othersList.Keys)
                            {
                                choicesList.Add(i + data, othersList[data]);
                                if (othersList[data] == pvUnitParam.Value) { selectedIndex = i + data; }
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Same unit filtering as GetHartPVUnitDisplayTables, but it also requires a write command.
        /// Units of the default category come first, followed by the rest.
        /// </summary>
        public static void GetHartPVUnitTables(HartDDDevice device, EnumParam pvUnitParam, out List<Unit> units)
        {
            // units is created before the checks, so a caller gets an empty list rather than null
            // when the device, parameter, write command or table is missing.
            units = new List<Unit>();
            if (device != null && pvUnitParam != null && pvUnitParam.WriteCommand != null
                    && pvUnitParam.Tables != null && pvUnitParam.Tables.Count >= 0)
            {
                int unit_id = -1;
                Unit unit = null;
                uint id;
                // Only Unit objects are returned, with no labels, codes or selection. Within each
                // group, their order follows the enumeration order of Tables.Keys.
                switch (device.DeviceCategory)
                {
                    case HDeviceCategory.Temperature:
                        {
                            foreach (var data in pvUnitParam.Tables.Keys)
                            {
                                id = data;
                                HUnitMaps.GetSystemUnitId((ushort)id, ref unit_id);
                                unit = Unit.ParseText(unit_id.ToString());
                                if (unit is ElectricUnit || unit is TemperatureUnit)
                                {
                                    units.Add(unit);
                                }
                                unit = null;
                                unit_id = -1;
                            }
                            break;
                        }
                    case HDeviceCategory.Pressure:
                        {
                            foreach (var data in pvUnitParam.Tables.Keys)
                            {
                                id = data;
                                HUnitMaps.GetSystemUnitId((ushort)id, ref unit_id);
                                unit = Unit.ParseText(unit_id.ToString());
                                if (unit is PressureUnit)
                                {
                                    units.Add(unit);
                                }
                                unit = null;
                                unit_id = -1;
                            }
                            break;
                        }
                    default:
                        {
                            List<Unit> otherUnits = new List<Unit>();
                            foreach (var data in pvUnitParam.Tables.Keys)
                            {
                                id = data;
                                HUnitMaps.GetSystemUnitId((ushort)id, ref unit_id);
                                unit = Unit.ParseText(unit_id.ToString());
                                // The default category is read for each entry and decides which
                                // list, units or otherUnits, each parsed unit joins.
                                if (FieldBus.HART.Hart.DEFAULT_DEVICE_CATEGORY == HDeviceCategory.Pressure)
                                {
                                    if (unit is PressureUnit)
                                    {
                                        units.Add(unit);
                                    }
                                    else
                                    {
                                        // Anything that fails the type test lands here, whatever
                                        // ParseText returned for that code, so for unknown device
                                        // categories every table entry ends up in the result.
                                        otherUnits.Add(unit);
                                    }
                                }
                                else
                                {
                                    if (unit is ElectricUnit || unit is TemperatureUnit)
                                    {
                                        units.Add(unit);
                                    }
                                    else
                                    {
                                        otherUnits.Add(unit);
                                    }
                                }
                                unit = null;
                                unit_id = -1;
                            }
                            // Appending otherUnits after the loop keeps default-category units at
                            // the front, which matches the order in which
                            // GetHartPVUnitDisplayTables lists its labels for the same table.
                            units.AddRange(otherUnits.ToArray());
                            break;
                        }
                }
            }
        }
    }
}
