/*
 * Maps a numeric manufacturer id to a fixed record holding that id and a name. A private static
 * table, built once when the class is first used, holds every known id/name pair. The private
 * constructor makes that table the only source of records. GetManufacturerById scans the table in
 * declaration order and returns the shared record whose Id matches, or null when none does.
 * Records expose only getters, so a caller cannot change a returned record, and asking twice for
 * the same id gives back the same object both times.
 */
using System;

namespace VALDENOR.FieldBus.HART.Common
{
	/// <summary>
	/// VALDENOR 支持的(F)Module 代理供应商信息。
	/// </summary>
	/// <remarks>
	///	《HART Protocol Codes》 
	/// 2008年2月14日，注册批准日期 /日期2002年3月12日/
	/// </remarks>
	public class HManufacturer
	{
		#region 常量
		/// <summary>
		/// Lookup table of id/name pairs, filled by the static initializer and never reassigned
		/// afterwards. Ids start at 1 and later jump to values far above 255, which is why Id is a
		/// ushort rather than a byte. Several names appear under more than one id, so a name cannot
		/// be turned back into a single id from this table. An entry added here can be found by
		/// GetManufacturerById with no other change. Entries need not stay sorted, because the
		/// lookup is a plain linear scan rather than a search that depends on order.
		/// </summary>
		private static readonly HManufacturer[] ManufacturerCollection = new HManufacturer[]
		{
			new HManufacturer(1, "Acromag"),
			new HManufacturer(2, "Allen Bradley"),
			new HManufacturer(3, "Ametek"),
			new HManufacturer(4, "Analog Devices"),
			new HManufacturer(5, "ABB"),
			new HManufacturer(6, "Beckman"),
			new HManufacturer(7, "Bell Microsensor"),
			new HManufacturer(8, "Bourns"),
			new HManufacturer(9, "Bristol Babcock"),
			new HManufacturer(10, "Brooks Instrument"),
			new HManufacturer(11, "Chessell"),
			new HManufacturer(12, "Combustion Engineering"),
			new HManufacturer(13, "Daniel Industries"),
			new HManufacturer(14, "Delta"),
			new HManufacturer(15, "Dieterich Standard"),
			new HManufacturer(16, "Dohrmann"),
			new HManufacturer(17, "Endress & Hauser"),
			new HManufacturer(18, "ABB"),
			new HManufacturer(19, "Fisher Controls"),
			new HManufacturer(20, "Foxboro"),
			new HManufacturer(21, "Fuji"),
			new HManufacturer(22, "ABB"),
			new HManufacturer(23, "Honeywell"),
			new HManufacturer(24, "ITT Barton"),
			new HManufacturer(25, "Thermo MeasureTech"),
			new HManufacturer(26, "ABB"),
			new HManufacturer(27, "Leeds & Northrup"),
			new HManufacturer(28, "Leslie"),
			new HManufacturer(29, "M-System Co."),
			new HManufacturer(30, "Measurex"),
			new HManufacturer(31, "Micro Motion"),
			new HManufacturer(32, "Moore Industries"),
			new HManufacturer(33, "PRIME Measurement Products"),
			new HManufacturer(34, "Ohkura Electric"),
			new HManufacturer(35, "Paine"),
			new HManufacturer(36, "Rochester Instrument Systems"),
			new HManufacturer(37, "Ronan"),
			new HManufacturer(38, "Rosemount"),
			new HManufacturer(39, "Peek Measurement"),
			new HManufacturer(40, "Actaris Neptune"),
			new HManufacturer(41, "Sensall"),
			new HManufacturer(42, "Siemens"),
			new HManufacturer(43, "Weed"),
			new HManufacturer(44, "Toshiba"),
			new HManufacturer(45, "Transmation"),
			new HManufacturer(46, "Rosemount Analytic"),
			new HManufacturer(47, "Metso Automation"),
			new HManufacturer(48, "Flowserve"),
			new HManufacturer(49, "Varec"),
			new HManufacturer(50, "Viatran"),
			new HManufacturer(51, "Delta/Weed"),
			new HManufacturer(52, "Westinghouse"),
			new HManufacturer(53, "Xomox"),
			new HManufacturer(54, "Yamatake"),
			new HManufacturer(55, "Yokogawa"),
			new HManufacturer(56, "Nuovo Pignone"),
			new HManufacturer(57, "Promac"),
			new HManufacturer(58, "Exac Corporation"),
			new HManufacturer(59, "Solartron Mobrey"),
			new HManufacturer(60, "Arcom Control System"),
			new HManufacturer(61, "Princo"),
			new HManufacturer(62, "Smar"),
			new HManufacturer(63, "Foxboro Eckardt"),
			new HManufacturer(64, "Measurement Technology"),
			new HManufacturer(65, "Applied System Technologies"),
			new HManufacturer(66, "Samson"),
			new HManufacturer(67, "Sparling Instruments"),
			new HManufacturer(68, "Fireye"),
			new HManufacturer(69, "Krohne"),
			new HManufacturer(70, "Betz"),
			new HManufacturer(71, "Druck"),
			new HManufacturer(72, "SOR"),
			new HManufacturer(73, "Elcon Instruments"),
			new HManufacturer(74, "EMCO"),
			new HManufacturer(75, "Termiflex Corporation"),
			new HManufacturer(76, "VAF Instruments"),
			new HManufacturer(77, "Westlock Controls"),
			new HManufacturer(78, "Drexelbrook"),
			new HManufacturer(79, "Saab Tank Control"),
			new HManufacturer(80, "K-TEK"),
			new HManufacturer(81, "Flowdata"),
			new HManufacturer(82, "Draeger"),
			new HManufacturer(83, "Raytek"),
			new HManufacturer(84, "Siemens Milltronics PI"),
			new HManufacturer(85, "BTG"),
			new HManufacturer(86, "Magnetrol"),
			new HManufacturer(87, "Metso Automation"),
			new HManufacturer(88, "Siemens Milltronics PI"),
			new HManufacturer(89, "HELIOS"),
			new HManufacturer(90, "Anderson Instrument Company"),
			new HManufacturer(91, "INOR"),
			new HManufacturer(92, "ROBERTSHAW"),
			new HManufacturer(93, "PEPPERL+FUCHS"),
			new HManufacturer(94, "ACCUTECH"),
			new HManufacturer(95, "Flow Measurement"),
			new HManufacturer(96, "Bourdon-Haenni"),
			new HManufacturer(97, "Knick"),
			new HManufacturer(98, "VEGA"),
			new HManufacturer(99, "MTS Systems Corp."),
			new HManufacturer(100, "Oval"),
			new HManufacturer(101, "Masoneilan-Dresser"),
			new HManufacturer(102, "BESTA"),
			new HManufacturer(103, "Ohmart"),
			new HManufacturer(104, "Harold Beck and Sons"),
			new HManufacturer(105, "rittmeyer instrumentation"),
			new HManufacturer(106, "Rossel Messtechnik"),
			new HManufacturer(107, "WIKA"),
			new HManufacturer(108, "Bopp & Reuther Heinrichs"),
			new HManufacturer(109, "PR Electronics"),
			new HManufacturer(110, "Jordan Controls"),
			new HManufacturer(111, "Valcom s.r.l."),
			new HManufacturer(112, "US ELECTRIC MOTORS"),
			new HManufacturer(113, "Apparatebau Hundsbach"),
			new HManufacturer(114, "Dynisco"),
			new HManufacturer(115, "Spriano"),
			new HManufacturer(116, "Direct Measurement"),
			new HManufacturer(117, "Klay Instruments"),
			new HManufacturer(118, "Action Instruments"),
			new HManufacturer(119, "MMG Automatiky DTR"),
			new HManufacturer(120, "Buerkert Fluid Control Systems"),
			new HManufacturer(121, "AALIANT Process Mgt"),
			new HManufacturer(122, "PONDUS INSTRUMENTS"),
			new HManufacturer(123, "ZAP S.A. Ostrow Wielkopolski"),
			new HManufacturer(124, "GLI"),
			new HManufacturer(125, "Fisher-Rosemount Performance Technologies"),
			new HManufacturer(126, "Paper Machine Components"),
			new HManufacturer(127, "LABOM"),
			new HManufacturer(128, "Danfoss"),
			new HManufacturer(129, "Turbo"),
			new HManufacturer(130, "TOKYO KEISO"),
			new HManufacturer(131, "SMC"),
			new HManufacturer(132, "Status Instruments"),
			new HManufacturer(133, "Huakong"),
			new HManufacturer(134, "Duon System"),
			new HManufacturer(135, "Vortek Instruments, LLC"),
			new HManufacturer(136, "AG Crosby"),
			new HManufacturer(137, "Action Instruments"),
			new HManufacturer(138, "Keystone Controls"),
			new HManufacturer(139, "Thermo Electric Co."),
			new HManufacturer(140, "ISE-Magtech"),
			new HManufacturer(141, "Rueger"),
			new HManufacturer(142, "Mettler Toledo"),
			new HManufacturer(143, "Det-Tronics"),
			new HManufacturer(144, "Thermo MeasureTech"),
			new HManufacturer(145, "DeZURIK"),
			new HManufacturer(146, "Phase Dynamics"),
			new HManufacturer(147, "WELLTECH SHANGHAI"),
			new HManufacturer(148, "ENRAF"),
			new HManufacturer(149, "4tech ASA"),
			new HManufacturer(150, "Brandt Instruments"),
			new HManufacturer(151, "Nivelco"),
			new HManufacturer(152, "Camille Bauer"),
			new HManufacturer(153, "Metran"),
			new HManufacturer(154, "Milton Roy Co."),
			new HManufacturer(155, "PMV"),
			new HManufacturer(156, "Turck"),
			new HManufacturer(157, "Panametrics"),
			new HManufacturer(158, "Stahl"),
			new HManufacturer(159, "Analytical Technology Inc."),
			new HManufacturer(160, "FINT"),
			new HManufacturer(161, "BERTHOLD"),
			new HManufacturer(162, "InterCorr"),
			new HManufacturer(163, "China BRICONTE Co Ltd"),
			new HManufacturer(164, "Electron Machine"),
			new HManufacturer(165, "Sierra Instruments"),
			new HManufacturer(166, "Fluid Components Intl"),
			new HManufacturer(167, "Solid AT"),
			new HManufacturer(168, "Meriam Instrument"),
			new HManufacturer(169, "Invensys"),
			new HManufacturer(170, "S-Products"),
			new HManufacturer(171, "Tyco Valves & Controls"),
			new HManufacturer(172, "Micro Matic Instrument A/S"),
			new HManufacturer(173, "J-Tec Associates"),
			new HManufacturer(174, "TRACERCO"),
			new HManufacturer(175, "AGAR"),
			new HManufacturer(176, "Phoenix Contact"),
			new HManufacturer(177, "Andean Instruments"),
			new HManufacturer(178, "Amer. Level Instr."),
			new HManufacturer(179, "Hawk"),
			new HManufacturer(180, "YTC"),
			new HManufacturer(181, "Pyromation Inc."),
			new HManufacturer(182, "Satron Instruments"),
			new HManufacturer(183, "BIFFI"),
			new HManufacturer(184, "SAIC"),
			new HManufacturer(185, "BD Sensors"),
			new HManufacturer(186, "Andean Instruments"),
			new HManufacturer(187, "Kemotron"),
			new HManufacturer(188, "APLISENS"),
			new HManufacturer(189, "Badger Meter"),
			new HManufacturer(190, "HIMA"),
			new HManufacturer(191, "GP:50"),
			new HManufacturer(192, "Kongsberg Maritime"),
			new HManufacturer(193, "ASA S.p.A."),
			new HManufacturer(194, "Hengesbach"),
			new HManufacturer(195, "Lanlian Instruments"),
			new HManufacturer(196, "Spectrum Controls"),
			new HManufacturer(197, "Kajaani Process Measurements"),
			new HManufacturer(198, "FAFNIR"),
			new HManufacturer(199, "SICK-MAIHAK"),
			new HManufacturer(200, "JSP Nova Paka"),
			new HManufacturer(201, "MESACON"),
			new HManufacturer(202, "Spirax Sarco Italy"),
			new HManufacturer(203, "L&J TECHNOLOGIES"),
			new HManufacturer(204, "Tecfluid S.A."),
			new HManufacturer(205, "Sailsors Instruments"),
			new HManufacturer(206, "Roost"),
			new HManufacturer(207, "KOSO"),
			new HManufacturer(208, "MJK"),
			new HManufacturer(209, "GE Energy"),
			new HManufacturer(210, "Honeywell Analytics"),
			new HManufacturer(211, "HEINRICHS"),
			new HManufacturer(212, "SIC"),
			new HManufacturer(213, "HACH LANGE"),
			new HManufacturer(214, "Exalon Instruments"),
			new HManufacturer(215, "FAURE HERMAN"),
			new HManufacturer(216, "STI S.r.I."),
			new HManufacturer(217, "Manometr-Kharkiv"),
			new HManufacturer(218, "Dalian-Instruments"),
			new HManufacturer(219, "Spectrex"),
			new HManufacturer(220, "SIPAI Instruments"),
			new HManufacturer(221, "Advanced Flow"),
			new HManufacturer(222, "Rexa. Koso America"),
			new HManufacturer(223, "General Monitors, Inc."),
			new HManufacturer(224, "Manufacturer Expansion"),
			new HManufacturer(225, "Manufacturer Expansion"),
			new HManufacturer(249, "HART Communication Foundation"),
			new HManufacturer(24576,  "ExSaf"),
			new HManufacturer(24577,  "SEOJIN INSTECH"),
			new HManufacturer(24578,  "TASI FLOW"),
			new HManufacturer(24579,  "Daehan Control"),
			new HManufacturer(24580,  "APM"),
			new HManufacturer(24581,  "ORANGE INST. UK"),
			new HManufacturer(24582,  "BARTEC"),
			new HManufacturer(24583,  "Detcon"),
			new HManufacturer(24584,  "MSA"),
			new HManufacturer(24585,  "METROVAL"),
			new HManufacturer(24586,  "Etalon Rus"),
			new HManufacturer(24587,  "JOGLER"),
			new HManufacturer(24588,  "KSB"),
			new HManufacturer(24589,  "Richter CT"),
			new HManufacturer(24590,  "NET SAFETY"),
			new HManufacturer(24591,  "SECanada"),
			new HManufacturer(24592,  "SUPCON"),
			new HManufacturer(24593,  "DKK-TOA"),
			new HManufacturer(24594,  "Dwyer Instruments"),
			new HManufacturer(24595,  "FineTek"),
			new HManufacturer(24596,  "TopWorx Inc."),
			new HManufacturer(24597,  "HOFFER FLOW CNTRLS"),
			new HManufacturer(24598,  "DUST NETWORKS"),
			new HManufacturer(24599,  "Forbes Marshall"),
			new HManufacturer(24600,  "All Measures, Ltd."),
			new HManufacturer(24601,  "MACTek"),
			new HManufacturer(24602,  "CSI"),
			new HManufacturer(24603,  "TC Fluid Control"),
			new HManufacturer(24604,  "Rohrback Cosasco"),
			new HManufacturer(24605,  "AirSprite"),
			new HManufacturer(24606,  "Microcyber Inc."),
			new HManufacturer(24607,  "TIG"),
			new HManufacturer(24608,  "ifm prover Gmbh"),
			new HManufacturer(24609,  "FLEXIM"),
			new HManufacturer(24610,  "TOKYO KEIKI INC."),
			new HManufacturer(24611,  "SBEM"),
			new HManufacturer(24612,  "SkoFlo Industries, Inc."),
			new HManufacturer(24613,  "StoneL Corporation"),
			new HManufacturer(24614,  "EUREKA FLOW"),
			new HManufacturer(24615,  "BEKA associates"),
			new HManufacturer(24616,  "CAPSTAR AUTOMATION"),
			new HManufacturer(24617,  "Pulsar"),
			new HManufacturer(24618,  "Elemer"),
			new HManufacturer(24619,  "Soft Tech Group"),
			new HManufacturer(24620,  "FUJIAN WIDEPLUS PRECISION INSTRUMENTS CO., LTD"),
			new HManufacturer(24621,  "ENOTEC Gmbh"),
			new HManufacturer(24622,  "Val Controls A/S"),
			new HManufacturer(24623,  "Kurz Instruments"),
			new HManufacturer(24624,  "E-Senza Technologies"),
			new HManufacturer(24625,  "Crowcon"),
			new HManufacturer(24626,  "GEORGIN"),
			new HManufacturer(24627,  "Eldridg Products"),
			new HManufacturer(24628,  "DDTOP"),
			new HManufacturer(24629,  "KSR Kuebler"),
			new HManufacturer(24630,  "Armstrong Intl"),
			new HManufacturer(24631,  "Hitachi High-Tech"),
			new HManufacturer(24632,  "AMFLOW"),
			new HManufacturer(24633,  "Fluidwell"),
			new HManufacturer(24634,  "Mecon"),
			new HManufacturer(24635,  "Fox Thermal Inst."),
			new HManufacturer(24636,  "EJMConsulting"),
			new HManufacturer(24637,  "Anton Paar"),
			new HManufacturer(24638,  "Dinel, s.r.o."),
			new HManufacturer(24639,  "Simtronics ASA"),
			new HManufacturer(24640,  "INTEC"),
			new HManufacturer(24641,  "Softing"),
			new HManufacturer(24642,  "Fire Sentry Corp"),
			new HManufacturer(24643,  "FUTURE INSTRUMENT"),
			new HManufacturer(24644,  "MOTOYAMA"),
			new HManufacturer(24645,  "ifak system"),
			new HManufacturer(24646,  "MORGAN KOREA"),
			new HManufacturer(24647,  "AWIATECH"),
			new HManufacturer(24648,  "Chentronics"),
			new HManufacturer(24649,  "United Electric"),
			new HManufacturer(24650,  "Shanghai Sinoto Instrument Co., Ltd"),
			new HManufacturer(24651,  "MATSUSHIMA"),
			new HManufacturer(24652,  "Westcontrol AS"),
			new HManufacturer(24653,  "Oldham"),
			new HManufacturer(24654,  "WooriTG"),
			new HManufacturer(24655,  "trianglemicrosol"),
			new HManufacturer(24656,  "Nivo Controls Pvt Ltd"),
			new HManufacturer(24657,  "Nivis LLC"),
			new HManufacturer(24658,  "SKF USA"),
			new HManufacturer(24659,  "ESP Safety"),
			new HManufacturer(24660,  "HollySys"),
			new HManufacturer(24661,  "GF Signet"),
			new HManufacturer(24662,  "Korosi Specindo"),
			new HManufacturer(24663,  "Sierra Monitor"),
			new HManufacturer(24664,  "Schneider Electric"),
			new HManufacturer(24665,  "Emerson"),
			new HManufacturer(24666,  "ABM Sensor Tech"),
			new HManufacturer(24667,  "RIKEN KEIKI"),
			new HManufacturer(24668,  "EEPL,PUNE,INDIA"),
			new HManufacturer(24669,  "Thermal Inst. Co."),
			new HManufacturer(24670,  "HYDAC ELECTRONIC"),
			new HManufacturer(24671,  "GNEUSS"),
			new HManufacturer(24672,  "Valve Automation"),
			new HManufacturer(24673,  "Roxar"),
			new HManufacturer(24674,  "GASTRON CO.,LTD"),
			new HManufacturer(24675,  "HAMILTON Bonaduz"),
			new HManufacturer(24676,  "Nobel Weighing Systems"),
			new HManufacturer(24677,  "ECD"),
			new HManufacturer(24678,  "Sensor Electronics"),
			new HManufacturer(24679,  "Senscient"),
			new HManufacturer(24680,  "Shanghai Kent Instrument Co.,Ltd."),
			new HManufacturer(24681,  "Scott Safety"),
			new HManufacturer(24682,  "Welkin Co., Ltd."),
			new HManufacturer(24683,  "Teplopribor"),
			new HManufacturer(24684,  "Aubum Systems"),
			new HManufacturer(24685,  "Therm-O-Disc"),
			new HManufacturer(24686,  "SWISA Corportation"),
			new HManufacturer(24687,  "Sage Metering, Inc."),
			new HManufacturer(24688,  "Cooper Bussmann"),
			new HManufacturer(24689,  "FSUE VNIIA"),
			new HManufacturer(24690,  "Groveley Detection"),
			new HManufacturer(24691,  "Hengyang No. Photoelectric Info Tech"),
			new HManufacturer(24692,  "Universal Flow"),
			new HManufacturer(24693,  "Imtex Controls Ltd"),
			new HManufacturer(24698,  "Beijing ZhongRuiZhiCheng Technology Co., Ltd"),
			new HManufacturer(24705,  "Gefran S.p.A."),
			new HManufacturer(24706,  "Lumasense Technologies"),
			new HManufacturer(24716,  "JUMO GmbH & Co KG"),
			new HManufacturer(24779,  "Elimko Ltd. Sti."),
			new HManufacturer(24807,  "Barksdale Control Products"),
			new HManufacturer(24821,  "ROCKSENSOR"),
			new HManufacturer(24843,  "WISE CONTROL INC"),
		};
		#endregion

		/// <summary>
		/// Backing value for Id. Only the constructor sets it, so it never changes once the record
		/// is in the table.
		/// </summary>
		private ushort _Id;
		/// <summary>
		/// 指定制造商的ID．
		/// </summary>
		/// <remarks>
		/// 制造商ID由hart组织批准为惟一的标识代理商，一般由两个字节组成．
		/// </remarks>
		public ushort Id
		{
			// Returns the stored id unchanged; this is the key GetManufacturerById compares
			// against.
			get { return this._Id; }
		}

		/// <summary>
		/// Backing value for Name. It is fixed at construction like the id, and the same text may
		/// appear in more than one record.
		/// </summary>
		private string _Name;
		/// <summary>
		/// 代理商名称
		/// </summary>
		public string Name
		{
			get { return this._Name; }
		}

		/// <summary>
		/// Private, so only the static table can create records. Outside code gets instances only
		/// through GetManufacturerById and so never holds a record that is missing from the table.
		/// </summary>
		private HManufacturer(ushort id, string name)
		{
			this._Id = id;
			this._Name = name;
		}

		/// <summary>
		/// 根据制造商的ID获得制造商的名称。
		/// </summary>
		/// <param name="id"></param>
		public static HManufacturer GetManufacturerById(ushort id)
		{
			// Linear scan in declaration order, so the cost grows with the table size. If two
			// entries ever shared an id, the earlier one would always be returned and the later
			// one would never be reachable.
			foreach(HManufacturer item in ManufacturerCollection)
			{
				// Plain ushort comparison. An id of 0 matches nothing, because the table starts at
				// 1.
				if(id == item.Id)
					return item;
			}
			// Reached for any id not in the table, for example 0, 226, 250 or any value in the
			// gaps between listed ids. Callers must check for null before reading Id or Name.
			return null;
		}
	}
}
