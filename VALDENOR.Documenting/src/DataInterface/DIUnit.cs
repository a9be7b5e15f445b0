/*
 * Translates units between the application model and a protobuf wire form. Built-in units travel
 * as their id and names, and the receiving side resolves them back through the Units registry.
 * Customized pressure units, marked by IsCustomized and a negative id, also carry the id of the
 * unit they are defined against and a factor so they can be rebuilt. The textual unit is recreated
 * from its name rather than looked up.
 */
using ProtoBuf;

using SelreFen.Application.Core;

using VALDENOR.Documenting.Common;

namespace VALDENOR.Documenting.DataInterface
{
    [ProtoContract]
    public class DIUnit
    {
            /// <summary>
            /// Id of the textual unit, whose text is kept in Name and so cannot come from the
            /// registry; 65535 matches the id of Unit.Empty.
            /// </summary>
            public const int TextualUnitId = 2000;
            public const int EmptyUnitId = 65535;

            private int _Id;
            /// <summary>
            /// Field numbers 1 to 8 fix the wire layout, so renumbering them breaks reading data
            /// written with the old numbers.
            /// </summary>
            [ProtoMember(1)]
            public int Id
            {
                get { return _Id; }
                set { _Id = value; }
            }

            private string _Name;
            [ProtoMember(2)]
            public string Name
            {
                get { return _Name; }
                set { _Name = value; }
            }

            private string _Alias;
            [ProtoMember(3)]
            public string Alias
            {
                get { return _Alias; }
                set { _Alias = value; }
            }

            private string _Official;
            [ProtoMember(4)]
            public string Official
            {
                get { return _Official; }
                set { _Official = value; }
            }

            private DIUnitType _UnitType;
            [ProtoMember(5)]
            public DIUnitType UnitType
            {
                get { return _UnitType; }
                set { _UnitType = value; }
            }

            private bool _IsCustomized = false;
            [ProtoMember(6)]
            public bool IsCustomized
            {
                get { return _IsCustomized; }
                set { _IsCustomized = value; }
            }

            /// <summary>
            /// Only set for customized pressure units; built-in units leave this and Factor at 0.
            /// </summary>
            private int _ReferenceUnitId = 0;
            [ProtoMember(7)]
            public int ReferenceUnitId
            {
                get { return _ReferenceUnitId; }
                set { _ReferenceUnitId = value; }
            }

            private double _Factor = 0.0;
            [ProtoMember(8)]
            public double Factor
            {
                get { return _Factor; }
                set { _Factor = value; }
            }
            
            public DIUnit() { }

            public DIUnit(int id, string name, string alias, string official, DIUnitType unitType, bool isCustomized, int refUnitId, double refFactor)
            {
                this.Id = id;
                this.Name = name;
                this.Alias = alias;
                this.Official = official;
                this.UnitType = unitType;

                this.IsCustomized = isCustomized;
                this.ReferenceUnitId = refUnitId;
                this.Factor = refFactor;
            }

            public DIUnit(int id, string name, string alias, string official, DIUnitType unitType)
                : this(id, name, alias, official, unitType, false, 0, 0.0)
            {                
            }

            public static implicit operator DIUnit(Unit unit)
            {
                if (unit == null)
                    return null;
                // Only customized units with a negative id take the reference-and-factor path. A
                // customized unit with a non-negative id is sent like a built-in one, with
                // IsCustomized false, and is resolved by id on the way back.
                if (unit.IsCustomized && unit.Id < 0)
                {
                    PressureUnit pu = unit as PressureUnit;
                    return new DIUnit (pu.Id, 
                        pu.Name, 
                        pu.Alias, 
                        pu.Official, 
                        pu.UnitType, 
                        pu.IsCustomized, 
                        pu.Reference.Id, 
                        pu.Factor);
                }
                else
                    return new DIUnit(unit.Id, unit.Name, unit.Alias, unit.Official, unit.UnitType);
            }

            public static implicit operator Unit(DIUnit diUnit)
            {
                Unit unit = null;
                if (diUnit != null)
                {
                    if (diUnit.IsCustomized && diUnit.Id < 0)
                    {
                        // The reference unit is resolved first, then a new PressureUnit is built
                        // with enabled set to true. The id is passed as short, so it must lie in
                        // -32768..-1.
                        PressureUnit reference = Units.GetUnitById(diUnit.ReferenceUnitId) as PressureUnit;
                        unit = new PressureUnit((short)diUnit.Id,
                            diUnit.Name,
                            diUnit.Alias,
                            diUnit.Official,
                            reference,
                            diUnit.Factor,
                            true,
                            diUnit.IsCustomized);
                    }
                    else
                    {
                        // For example, Id 1133 with IsCustomized false skips the customized branch
                        // and is looked up by id, while Id 2000 builds a fresh TextualUnit
                        // carrying the sent Name.
                        if (diUnit.Id == TextualUnitId)
                            unit = new TextualUnit(diUnit.Name);
                        else
                            unit = Units.GetUnitById(diUnit.Id);
                    }
                }
                // A null DIUnit gives a null Unit.
                return unit;
            }
    }
}
