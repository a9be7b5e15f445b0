/*
 * Parses a small HART device description in XML with XmlDevice.Parse and checks its output. It
 * expects three params and two commands, each command linked to the params it reads or writes.
 * Response codes apply either to the command they sit in or, at COMMANDS level, to the numbers in
 * their commands attribute. The menu tree's Param items point to the same Param objects. A reply
 * fed through command 1 fills the params listed in its REPLY, in order.
 */
using System.Collections.Generic;
using System.Xml;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.FieldBus.HARTDD.Parser.Xml;
using Xunit;

namespace VALDENOR.Tests {
    public class XmlDeviceDescriptionTests {
        /// <summary>
        /// Command 1 replies PVUnit then PV, and command 44 writes PVUnit. The RESPONSE_CODES block
        /// placed directly under COMMANDS is scoped by commands='44'.
        /// </summary>
        const string Description =
            "<DEVICE><PARAMS>" +
            "<PARAM name='PVUnit' label='PV Unit' type='Unit'><ITEMS><ITEM value='7' label='bar'/><ITEM value='12' label='kPa'/></ITEMS></PARAM>" +
            "<PARAM name='PV' label='PV' type='Float' size='4'/>" +
            "<PARAM name='Tag' label='Tag' type='PASCII' size='8'/>" +
            "</PARAMS><COMMANDS>" +
            "<COMMAND name='Read_PV' number='1' operation='R'><REPLY>PVUnit,PV</REPLY>" +
            "<RESPONSE_CODES><CODE value='6' type='ERROR'>Device-specific command error</CODE></RESPONSE_CODES></COMMAND>" +
            "<COMMAND name='Write_PV_Unit' number='44' operation='W'><REQUEST>PVUnit</REQUEST><REPLY>PVUnit</REPLY></COMMAND>" +
            "<RESPONSE_CODES><CODE value='16' type='ERROR' commands='44'>Access restricted</CODE></RESPONSE_CODES>" +
            "</COMMANDS><MENUS>" +
            "<ITEM type='Menu' name='ProcessMenu' label='Process'><ITEM type='Param' name='PV'/></ITEM>" +
            "</MENUS></DEVICE>";

        [Fact]
        public void DescriptionParsesIntoParamsCommandsAndMenu() {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Description);
            List<Param> parameters;
            List<HARTCommand> commands;
            HartMenu menu;
            List<ResponseCode> codes;
            Assert.True(XmlDevice.Parse(doc, HARTRev.REV_5, out parameters, out commands, out menu, out codes));

            Assert.Equal(3, parameters.Count);
            Param pv = Param.Find(parameters, "PV");
            Param unit = Param.Find(parameters, "PVUnit");
            Assert.IsType<SingleParam>(pv);
            Assert.Equal(2, commands.Count);
            // Each param records the command that reads it and the one that writes it, taken from
            // the REPLY and REQUEST lists.
            Assert.Equal((ushort)1, pv.ReadCommand.Number);
            Assert.Equal((ushort)44, unit.WriteCommand.Number);

            // Reply of command 1: unit 7, then 1.5 as big-endian float.
            Assert.True(commands[0].ParseReplyData(new byte[] { 0x07, 0x3F, 0xC0, 0x00, 0x00 }, 0, 5));
            // Unit value 7 maps to its ITEM label "bar". PV's text is parsed with the invariant
            // culture, so a decimal comma cannot fail the check.
            Assert.Equal("bar", unit.ToString());
            Assert.Equal(1.5f, float.Parse(pv.ToString(), System.Globalization.CultureInfo.InvariantCulture));

            // Command 1 holds only its own code 6. The shared code 16 matches only when paired
            // with command 44.
            Assert.Single(commands[0].ResponseCodes);
            Assert.True(codes[0].Compare(16, 44));
            Assert.False(codes[0].Compare(16, 1));

            // Param-type menu items carry the Param object itself in Tag, the same instance found
            // in parameters.
            HartMenu process = HartMenu.FindChildMenu("ProcessMenu", menu);
            Assert.Equal("Process", process.Label);
            Assert.Same(pv, process.ChildMenuList[0].Tag);
        }
    }
}
