/*
 * Serves string slots 1455 through 1805, 351 in all, each through its own static accessor. Each
 * accessor first reads its slot in the shared CachedStrings. Only when that slot is null does it
 * call DecodeAndCache with the slot index, a start offset and a length, and return that result.
 * The accessors keep no state of their own, so any of them can be called first and no call order
 * is needed. The spans are packed end to end: each start equals the previous start plus the
 * previous length, from 31334 up to 37461.
 */
namespace Localization
{
    internal partial class StringTable
    {
		/// <summary>
		/// Slot 1455 takes the span that starts at 31334 and is 10 units long, so it ends at 31344,
		/// where slot 1456 begins. The null-coalescing operator evaluates the right side only when
		/// the slot read on the left is null; a slot that already holds a string is returned at
		/// once and DecodeAndCache is not called. The accessor itself never assigns to
		/// CachedStrings. Whether a second call skips decoding therefore depends on DecodeAndCache
		/// filling slot 1455.
		/// </summary>
		public static string CachedString1455() { return CachedStrings[1455] ?? DecodeAndCache(1455, 31334, 10); }
		/// <summary>
		/// The three arguments are the slot index, the start offset and the length. The first
		/// argument matches the index read on the left, which ties the cache read and the fallback
		/// to one slot. If the two ever differ, a null slot would keep falling through while some
		/// other slot is the one handed on. Here the start 31344 is 31334 + 10, the end of slot
		/// 1455.
		/// </summary>
		public static string CachedString1456() { return CachedStrings[1456] ?? DecodeAndCache(1456, 31344, 10); }
		/// <summary>
		/// This is the third 10-unit span in a row: 31354 + 10 = 31364, the start of slot 1458.
		/// Equal lengths only mean spans of equal size. Nothing in these accessors shows whether
		/// their contents match, so neighbours with the same length must not be merged into one
		/// slot.
		/// </summary>
		public static string CachedString1457() { return CachedStrings[1457] ?? DecodeAndCache(1457, 31354, 10); }
		/// <summary>
		/// Slot 1458 is the first long span, at 82 units: 31364 + 82 = 31446, where slot 1459
		/// starts. Every start offset is an absolute literal, not worked out from the one before.
		/// Changing this length, or adding a slot here, therefore means shifting every later start
		/// by the same difference, down to slot 1805. Otherwise spans would overlap or leave gaps.
		/// </summary>
		public static string CachedString1458() { return CachedStrings[1458] ?? DecodeAndCache(1458, 31364, 82); }
		/// <summary>
		/// Slot 1459 covers 31446 to 31466, 20 units. Slots 1460 through 1465 then step through 13,
		/// 16, 13, 12, 14 and 15 units, which brings the running start to 31549 for slot 1466. A
		/// wrong start in any single line would break only that slot's range, because none of these
		/// lines reads another's numbers.
		/// </summary>
		public static string CachedString1459() { return CachedStrings[1459] ?? DecodeAndCache(1459, 31446, 20); }
		public static string CachedString1460() { return CachedStrings[1460] ?? DecodeAndCache(1460, 31466, 13); }
		public static string CachedString1461() { return CachedStrings[1461] ?? DecodeAndCache(1461, 31479, 16); }
		public static string CachedString1462() { return CachedStrings[1462] ?? DecodeAndCache(1462, 31495, 13); }
		public static string CachedString1463() { return CachedStrings[1463] ?? DecodeAndCache(1463, 31508, 12); }
		public static string CachedString1464() { return CachedStrings[1464] ?? DecodeAndCache(1464, 31520, 14); }
		public static string CachedString1465() { return CachedStrings[1465] ?? DecodeAndCache(1465, 31534, 15); }
		public static string CachedString1466() { return CachedStrings[1466] ?? DecodeAndCache(1466, 31549, 5); }
		public static string CachedString1467() { return CachedStrings[1467] ?? DecodeAndCache(1467, 31554, 6); }
		public static string CachedString1468() { return CachedStrings[1468] ?? DecodeAndCache(1468, 31560, 11); }
		public static string CachedString1469() { return CachedStrings[1469] ?? DecodeAndCache(1469, 31571, 12); }
		public static string CachedString1470() { return CachedStrings[1470] ?? DecodeAndCache(1470, 31583, 13); }
		/// <summary>
		/// Slots 1471 and 1472 hold 28 and 32 units: 31596 + 28 = 31624, then 31624 + 32 = 31656,
		/// the start of slot 1473. Length changes nothing in how the accessor runs. The same single
		/// null check guards a 1-unit span and a 468-unit span.
		/// </summary>
		public static string CachedString1471() { return CachedStrings[1471] ?? DecodeAndCache(1471, 31596, 28); }
		public static string CachedString1472() { return CachedStrings[1472] ?? DecodeAndCache(1472, 31624, 32); }
		public static string CachedString1473() { return CachedStrings[1473] ?? DecodeAndCache(1473, 31656, 20); }
		public static string CachedString1474() { return CachedStrings[1474] ?? DecodeAndCache(1474, 31676, 8); }
		public static string CachedString1475() { return CachedStrings[1475] ?? DecodeAndCache(1475, 31684, 20); }
		public static string CachedString1476() { return CachedStrings[1476] ?? DecodeAndCache(1476, 31704, 8); }
		public static string CachedString1477() { return CachedStrings[1477] ?? DecodeAndCache(1477, 31712, 10); }
		public static string CachedString1478() { return CachedStrings[1478] ?? DecodeAndCache(1478, 31722, 14); }
		public static string CachedString1479() { return CachedStrings[1479] ?? DecodeAndCache(1479, 31736, 7); }
		public static string CachedString1480() { return CachedStrings[1480] ?? DecodeAndCache(1480, 31743, 10); }
		public static string CachedString1481() { return CachedStrings[1481] ?? DecodeAndCache(1481, 31753, 9); }
		public static string CachedString1482() { return CachedStrings[1482] ?? DecodeAndCache(1482, 31762, 9); }
		public static string CachedString1483() { return CachedStrings[1483] ?? DecodeAndCache(1483, 31771, 5); }
		public static string CachedString1484() { return CachedStrings[1484] ?? DecodeAndCache(1484, 31776, 9); }
		/// <summary>
		/// Slot 1485 spans 30 units, from 31785 to 31815. The short slots 1486 through 1490 follow
		/// and bring the start to 31886. Two 18-unit spans sit side by side at 31850 and 31868.
		/// </summary>
		public static string CachedString1485() { return CachedStrings[1485] ?? DecodeAndCache(1485, 31785, 30); }
		public static string CachedString1486() { return CachedStrings[1486] ?? DecodeAndCache(1486, 31815, 8); }
		public static string CachedString1487() { return CachedStrings[1487] ?? DecodeAndCache(1487, 31823, 12); }
		public static string CachedString1488() { return CachedStrings[1488] ?? DecodeAndCache(1488, 31835, 15); }
		public static string CachedString1489() { return CachedStrings[1489] ?? DecodeAndCache(1489, 31850, 18); }
		public static string CachedString1490() { return CachedStrings[1490] ?? DecodeAndCache(1490, 31868, 18); }
		/// <summary>
		/// At 1 unit, slot 1491 has the smallest length in this range, so slot 1492 starts at the
		/// very next offset, 31887. No accessor here passes a length of 0. A 1-unit span still goes
		/// through the full null check and call, with no shortcut for tiny entries.
		/// </summary>
		public static string CachedString1491() { return CachedStrings[1491] ?? DecodeAndCache(1491, 31886, 1); }
		public static string CachedString1492() { return CachedStrings[1492] ?? DecodeAndCache(1492, 31887, 28); }
		/// <summary>
		/// Slot 1493 starts at 31915 because slot 1492 ran 28 units from 31887. Its own 2 units end
		/// at 31917, the start of slot 1494.
		/// </summary>
		public static string CachedString1493() { return CachedStrings[1493] ?? DecodeAndCache(1493, 31915, 2); }
		public static string CachedString1494() { return CachedStrings[1494] ?? DecodeAndCache(1494, 31917, 18); }
		/// <summary>
		/// Slot 1495 runs 25 units, from 31935 to 31960. Slot 1496 then takes just 2 units, 31960
		/// to 31962. Short and long spans mix freely in this layout, and the slot index alone picks
		/// the cache entry, never the span size.
		/// </summary>
		public static string CachedString1495() { return CachedStrings[1495] ?? DecodeAndCache(1495, 31935, 25); }
		public static string CachedString1496() { return CachedStrings[1496] ?? DecodeAndCache(1496, 31960, 2); }
		public static string CachedString1497() { return CachedStrings[1497] ?? DecodeAndCache(1497, 31962, 20); }
		public static string CachedString1498() { return CachedStrings[1498] ?? DecodeAndCache(1498, 31982, 11); }
		public static string CachedString1499() { return CachedStrings[1499] ?? DecodeAndCache(1499, 31993, 5); }
		/// <summary>
		/// From here to slot 1508 the spans are very short, with the offsets rising as 31998 + 2 =
		/// 32000, + 6 = 32006, + 2 = 32008, + 1 = 32009, + 3 = 32012, + 1 = 32013, + 2 = 32015, + 2
		/// = 32017 and + 4 = 32021. That last value is where slot 1509 begins. Each of these nine
		/// slots is still looked up and filled on its own.
		/// </summary>
		public static string CachedString1500() { return CachedStrings[1500] ?? DecodeAndCache(1500, 31998, 2); }
		public static string CachedString1501() { return CachedStrings[1501] ?? DecodeAndCache(1501, 32000, 6); }
		public static string CachedString1502() { return CachedStrings[1502] ?? DecodeAndCache(1502, 32006, 2); }
		public static string CachedString1503() { return CachedStrings[1503] ?? DecodeAndCache(1503, 32008, 1); }
		public static string CachedString1504() { return CachedStrings[1504] ?? DecodeAndCache(1504, 32009, 3); }
		public static string CachedString1505() { return CachedStrings[1505] ?? DecodeAndCache(1505, 32012, 1); }
		public static string CachedString1506() { return CachedStrings[1506] ?? DecodeAndCache(1506, 32013, 2); }
		public static string CachedString1507() { return CachedStrings[1507] ?? DecodeAndCache(1507, 32015, 2); }
		public static string CachedString1508() { return CachedStrings[1508] ?? DecodeAndCache(1508, 32017, 4); }
		/// <summary>
		/// Slot 1509 spans 23 units, 32021 + 23 = 32044. Slots 1510 through 1519 continue at 14, 9,
		/// 3, 5, 6, 15, 11, 7, 16 and 23 units, and the running start reaches 32153 for slot 1520.
		/// </summary>
		public static string CachedString1509() { return CachedStrings[1509] ?? DecodeAndCache(1509, 32021, 23); }
		public static string CachedString1510() { return CachedStrings[1510] ?? DecodeAndCache(1510, 32044, 14); }
		public static string CachedString1511() { return CachedStrings[1511] ?? DecodeAndCache(1511, 32058, 9); }
		public static string CachedString1512() { return CachedStrings[1512] ?? DecodeAndCache(1512, 32067, 3); }
		public static string CachedString1513() { return CachedStrings[1513] ?? DecodeAndCache(1513, 32070, 5); }
		public static string CachedString1514() { return CachedStrings[1514] ?? DecodeAndCache(1514, 32075, 6); }
		public static string CachedString1515() { return CachedStrings[1515] ?? DecodeAndCache(1515, 32081, 15); }
		public static string CachedString1516() { return CachedStrings[1516] ?? DecodeAndCache(1516, 32096, 11); }
		public static string CachedString1517() { return CachedStrings[1517] ?? DecodeAndCache(1517, 32107, 7); }
		public static string CachedString1518() { return CachedStrings[1518] ?? DecodeAndCache(1518, 32114, 16); }
		public static string CachedString1519() { return CachedStrings[1519] ?? DecodeAndCache(1519, 32130, 23); }
		/// <summary>
		/// Slot 1520 spans 43 units, from 32153 to 32196, the longest span since slot 1458. Slots
		/// 1521 and 1522 then add 4 and 11, giving 32211.
		/// </summary>
		public static string CachedString1520() { return CachedStrings[1520] ?? DecodeAndCache(1520, 32153, 43); }
		public static string CachedString1521() { return CachedStrings[1521] ?? DecodeAndCache(1521, 32196, 4); }
		public static string CachedString1522() { return CachedStrings[1522] ?? DecodeAndCache(1522, 32200, 11); }
		/// <summary>
		/// Slots 1523 to 1527 are five 2-unit spans in a row, at 32211, 32213, 32215, 32217 and
		/// 32219, ending at 32221, where slot 1528 begins. Each has its own index, so their results
		/// are cached and returned separately even when the sizes match.
		/// </summary>
		public static string CachedString1523() { return CachedStrings[1523] ?? DecodeAndCache(1523, 32211, 2); }
		public static string CachedString1524() { return CachedStrings[1524] ?? DecodeAndCache(1524, 32213, 2); }
		public static string CachedString1525() { return CachedStrings[1525] ?? DecodeAndCache(1525, 32215, 2); }
		public static string CachedString1526() { return CachedStrings[1526] ?? DecodeAndCache(1526, 32217, 2); }
		public static string CachedString1527() { return CachedStrings[1527] ?? DecodeAndCache(1527, 32219, 2); }
		public static string CachedString1528() { return CachedStrings[1528] ?? DecodeAndCache(1528, 32221, 6); }
		public static string CachedString1529() { return CachedStrings[1529] ?? DecodeAndCache(1529, 32227, 4); }
		/// <summary>
		/// Slot 1530 spans 26 units: 32231 + 26 = 32257. Slot 1531 adds 4 more, so the long run
		/// below starts at 32261.
		/// </summary>
		public static string CachedString1530() { return CachedStrings[1530] ?? DecodeAndCache(1530, 32231, 26); }
		public static string CachedString1531() { return CachedStrings[1531] ?? DecodeAndCache(1531, 32257, 4); }
		/// <summary>
		/// Three long spans follow one another. 32261 + 58 = 32319 for slot 1533, then 32319 + 110
		/// = 32429 for slot 1534, then 32429 + 146 = 32575 for slot 1535. The first call to any of
		/// these pays for decoding its whole span, while later calls return whatever the slot then
		/// holds.
		/// </summary>
		public static string CachedString1532() { return CachedStrings[1532] ?? DecodeAndCache(1532, 32261, 58); }
		public static string CachedString1533() { return CachedStrings[1533] ?? DecodeAndCache(1533, 32319, 110); }
		public static string CachedString1534() { return CachedStrings[1534] ?? DecodeAndCache(1534, 32429, 146); }
		/// <summary>
		/// After the long run the lengths drop back to between 2 and 17 units. Slot 1535 covers
		/// 32575 to 32578, and so on up to slot 1555, which ends at 32772.
		/// </summary>
		public static string CachedString1535() { return CachedStrings[1535] ?? DecodeAndCache(1535, 32575, 3); }
		public static string CachedString1536() { return CachedStrings[1536] ?? DecodeAndCache(1536, 32578, 5); }
		public static string CachedString1537() { return CachedStrings[1537] ?? DecodeAndCache(1537, 32583, 10); }
		public static string CachedString1538() { return CachedStrings[1538] ?? DecodeAndCache(1538, 32593, 4); }
		public static string CachedString1539() { return CachedStrings[1539] ?? DecodeAndCache(1539, 32597, 9); }
		public static string CachedString1540() { return CachedStrings[1540] ?? DecodeAndCache(1540, 32606, 17); }
		public static string CachedString1541() { return CachedStrings[1541] ?? DecodeAndCache(1541, 32623, 12); }
		public static string CachedString1542() { return CachedStrings[1542] ?? DecodeAndCache(1542, 32635, 8); }
		public static string CachedString1543() { return CachedStrings[1543] ?? DecodeAndCache(1543, 32643, 12); }
		public static string CachedString1544() { return CachedStrings[1544] ?? DecodeAndCache(1544, 32655, 3); }
		public static string CachedString1545() { return CachedStrings[1545] ?? DecodeAndCache(1545, 32658, 10); }
		public static string CachedString1546() { return CachedStrings[1546] ?? DecodeAndCache(1546, 32668, 3); }
		public static string CachedString1547() { return CachedStrings[1547] ?? DecodeAndCache(1547, 32671, 6); }
		public static string CachedString1548() { return CachedStrings[1548] ?? DecodeAndCache(1548, 32677, 2); }
		public static string CachedString1549() { return CachedStrings[1549] ?? DecodeAndCache(1549, 32679, 9); }
		public static string CachedString1550() { return CachedStrings[1550] ?? DecodeAndCache(1550, 32688, 12); }
		public static string CachedString1551() { return CachedStrings[1551] ?? DecodeAndCache(1551, 32700, 11); }
		public static string CachedString1552() { return CachedStrings[1552] ?? DecodeAndCache(1552, 32711, 11); }
		public static string CachedString1553() { return CachedStrings[1553] ?? DecodeAndCache(1553, 32722, 14); }
		public static string CachedString1554() { return CachedStrings[1554] ?? DecodeAndCache(1554, 32736, 19); }
		public static string CachedString1555() { return CachedStrings[1555] ?? DecodeAndCache(1555, 32755, 17); }
		/// <summary>
		/// Slot 1556 is 58 units long, from 32772 to 32830, the same size as slot 1532. As with the
		/// other equal pairs, the same length does not make the two slots interchangeable.
		/// </summary>
		public static string CachedString1556() { return CachedStrings[1556] ?? DecodeAndCache(1556, 32772, 58); }
		public static string CachedString1557() { return CachedStrings[1557] ?? DecodeAndCache(1557, 32830, 5); }
		public static string CachedString1558() { return CachedStrings[1558] ?? DecodeAndCache(1558, 32835, 25); }
		public static string CachedString1559() { return CachedStrings[1559] ?? DecodeAndCache(1559, 32860, 7); }
		public static string CachedString1560() { return CachedStrings[1560] ?? DecodeAndCache(1560, 32867, 4); }
		public static string CachedString1561() { return CachedStrings[1561] ?? DecodeAndCache(1561, 32871, 2); }
		public static string CachedString1562() { return CachedStrings[1562] ?? DecodeAndCache(1562, 32873, 11); }
		public static string CachedString1563() { return CachedStrings[1563] ?? DecodeAndCache(1563, 32884, 14); }
		public static string CachedString1564() { return CachedStrings[1564] ?? DecodeAndCache(1564, 32898, 23); }
		/// <summary>
		/// Slot 1565 spans 173 units: 32921 + 173 = 33094. Only slot 1615 is longer in this range.
		/// </summary>
		public static string CachedString1565() { return CachedStrings[1565] ?? DecodeAndCache(1565, 32921, 173); }
		/// <summary>
		/// Slots 1566 through 1580 are fifteen 7-unit spans in a row. Counting 33094 + 15 × 7 =
		/// 33199 gives exactly the start of slot 1581, which confirms that no gap or overlap exists
		/// across the run.
		/// </summary>
		public static string CachedString1566() { return CachedStrings[1566] ?? DecodeAndCache(1566, 33094, 7); }
		public static string CachedString1567() { return CachedStrings[1567] ?? DecodeAndCache(1567, 33101, 7); }
		public static string CachedString1568() { return CachedStrings[1568] ?? DecodeAndCache(1568, 33108, 7); }
		public static string CachedString1569() { return CachedStrings[1569] ?? DecodeAndCache(1569, 33115, 7); }
		public static string CachedString1570() { return CachedStrings[1570] ?? DecodeAndCache(1570, 33122, 7); }
		public static string CachedString1571() { return CachedStrings[1571] ?? DecodeAndCache(1571, 33129, 7); }
		public static string CachedString1572() { return CachedStrings[1572] ?? DecodeAndCache(1572, 33136, 7); }
		public static string CachedString1573() { return CachedStrings[1573] ?? DecodeAndCache(1573, 33143, 7); }
		public static string CachedString1574() { return CachedStrings[1574] ?? DecodeAndCache(1574, 33150, 7); }
		public static string CachedString1575() { return CachedStrings[1575] ?? DecodeAndCache(1575, 33157, 7); }
		public static string CachedString1576() { return CachedStrings[1576] ?? DecodeAndCache(1576, 33164, 7); }
		public static string CachedString1577() { return CachedStrings[1577] ?? DecodeAndCache(1577, 33171, 7); }
		public static string CachedString1578() { return CachedStrings[1578] ?? DecodeAndCache(1578, 33178, 7); }
		public static string CachedString1579() { return CachedStrings[1579] ?? DecodeAndCache(1579, 33185, 7); }
		public static string CachedString1580() { return CachedStrings[1580] ?? DecodeAndCache(1580, 33192, 7); }
		/// <summary>
		/// Slot 1581 returns to other lengths at 4 units, 33199 to 33203. Two 6-unit spans follow,
		/// then lengths between 12 and 29 up to slot 1589, which ends at 33342.
		/// </summary>
		public static string CachedString1581() { return CachedStrings[1581] ?? DecodeAndCache(1581, 33199, 4); }
		public static string CachedString1582() { return CachedStrings[1582] ?? DecodeAndCache(1582, 33203, 6); }
		public static string CachedString1583() { return CachedStrings[1583] ?? DecodeAndCache(1583, 33209, 6); }
		public static string CachedString1584() { return CachedStrings[1584] ?? DecodeAndCache(1584, 33215, 12); }
		public static string CachedString1585() { return CachedStrings[1585] ?? DecodeAndCache(1585, 33227, 17); }
		public static string CachedString1586() { return CachedStrings[1586] ?? DecodeAndCache(1586, 33244, 18); }
		public static string CachedString1587() { return CachedStrings[1587] ?? DecodeAndCache(1587, 33262, 26); }
		public static string CachedString1588() { return CachedStrings[1588] ?? DecodeAndCache(1588, 33288, 25); }
		public static string CachedString1589() { return CachedStrings[1589] ?? DecodeAndCache(1589, 33313, 29); }
		public static string CachedString1590() { return CachedStrings[1590] ?? DecodeAndCache(1590, 33342, 10); }
		public static string CachedString1591() { return CachedStrings[1591] ?? DecodeAndCache(1591, 33352, 21); }
		public static string CachedString1592() { return CachedStrings[1592] ?? DecodeAndCache(1592, 33373, 28); }
		public static string CachedString1593() { return CachedStrings[1593] ?? DecodeAndCache(1593, 33401, 21); }
		public static string CachedString1594() { return CachedStrings[1594] ?? DecodeAndCache(1594, 33422, 16); }
		public static string CachedString1595() { return CachedStrings[1595] ?? DecodeAndCache(1595, 33438, 9); }
		public static string CachedString1596() { return CachedStrings[1596] ?? DecodeAndCache(1596, 33447, 3); }
		public static string CachedString1597() { return CachedStrings[1597] ?? DecodeAndCache(1597, 33450, 18); }
		public static string CachedString1598() { return CachedStrings[1598] ?? DecodeAndCache(1598, 33468, 27); }
		public static string CachedString1599() { return CachedStrings[1599] ?? DecodeAndCache(1599, 33495, 27); }
		public static string CachedString1600() { return CachedStrings[1600] ?? DecodeAndCache(1600, 33522, 20); }
		public static string CachedString1601() { return CachedStrings[1601] ?? DecodeAndCache(1601, 33542, 26); }
		public static string CachedString1602() { return CachedStrings[1602] ?? DecodeAndCache(1602, 33568, 13); }
		public static string CachedString1603() { return CachedStrings[1603] ?? DecodeAndCache(1603, 33581, 8); }
		public static string CachedString1604() { return CachedStrings[1604] ?? DecodeAndCache(1604, 33589, 4); }
		public static string CachedString1605() { return CachedStrings[1605] ?? DecodeAndCache(1605, 33593, 18); }
		public static string CachedString1606() { return CachedStrings[1606] ?? DecodeAndCache(1606, 33611, 12); }
		public static string CachedString1607() { return CachedStrings[1607] ?? DecodeAndCache(1607, 33623, 11); }
		public static string CachedString1608() { return CachedStrings[1608] ?? DecodeAndCache(1608, 33634, 6); }
		/// <summary>
		/// Slot 1609 spans 64 units, 33640 + 64 = 33704. Slots 1610 and 1611 add 11 and 12 to reach
		/// 33727 for slot 1612.
		/// </summary>
		public static string CachedString1609() { return CachedStrings[1609] ?? DecodeAndCache(1609, 33640, 64); }
		public static string CachedString1610() { return CachedStrings[1610] ?? DecodeAndCache(1610, 33704, 11); }
		public static string CachedString1611() { return CachedStrings[1611] ?? DecodeAndCache(1611, 33715, 12); }
		/// <summary>
		/// Slot 1612 spans 69 units: 33727 + 69 = 33796, the start of slot 1613.
		/// </summary>
		public static string CachedString1612() { return CachedStrings[1612] ?? DecodeAndCache(1612, 33727, 69); }
		public static string CachedString1613() { return CachedStrings[1613] ?? DecodeAndCache(1613, 33796, 12); }
		public static string CachedString1614() { return CachedStrings[1614] ?? DecodeAndCache(1614, 33808, 26); }
		/// <summary>
		/// Slot 1615 has the largest length in this range, 468 units: 33834 + 468 = 34302, where
		/// slot 1616 begins. Its first call hands the longest span here to DecodeAndCache. Any size
		/// limit in that method would show up first on this slot.
		/// </summary>
		public static string CachedString1615() { return CachedStrings[1615] ?? DecodeAndCache(1615, 33834, 468); }
		public static string CachedString1616() { return CachedStrings[1616] ?? DecodeAndCache(1616, 34302, 20); }
		public static string CachedString1617() { return CachedStrings[1617] ?? DecodeAndCache(1617, 34322, 12); }
		public static string CachedString1618() { return CachedStrings[1618] ?? DecodeAndCache(1618, 34334, 12); }
		public static string CachedString1619() { return CachedStrings[1619] ?? DecodeAndCache(1619, 34346, 10); }
		public static string CachedString1620() { return CachedStrings[1620] ?? DecodeAndCache(1620, 34356, 12); }
		public static string CachedString1621() { return CachedStrings[1621] ?? DecodeAndCache(1621, 34368, 16); }
		public static string CachedString1622() { return CachedStrings[1622] ?? DecodeAndCache(1622, 34384, 16); }
		public static string CachedString1623() { return CachedStrings[1623] ?? DecodeAndCache(1623, 34400, 18); }
		public static string CachedString1624() { return CachedStrings[1624] ?? DecodeAndCache(1624, 34418, 28); }
		public static string CachedString1625() { return CachedStrings[1625] ?? DecodeAndCache(1625, 34446, 9); }
		/// <summary>
		/// Slot 1626 spans 55 units, 34455 to 34510. Slots 1631 and 1632 then run 35 and 60 units,
		/// 34561 + 35 = 34596 and 34596 + 60 = 34656.
		/// </summary>
		public static string CachedString1626() { return CachedStrings[1626] ?? DecodeAndCache(1626, 34455, 55); }
		public static string CachedString1627() { return CachedStrings[1627] ?? DecodeAndCache(1627, 34510, 12); }
		public static string CachedString1628() { return CachedStrings[1628] ?? DecodeAndCache(1628, 34522, 5); }
		public static string CachedString1629() { return CachedStrings[1629] ?? DecodeAndCache(1629, 34527, 13); }
		public static string CachedString1630() { return CachedStrings[1630] ?? DecodeAndCache(1630, 34540, 21); }
		public static string CachedString1631() { return CachedStrings[1631] ?? DecodeAndCache(1631, 34561, 35); }
		public static string CachedString1632() { return CachedStrings[1632] ?? DecodeAndCache(1632, 34596, 60); }
		public static string CachedString1633() { return CachedStrings[1633] ?? DecodeAndCache(1633, 34656, 11); }
		public static string CachedString1634() { return CachedStrings[1634] ?? DecodeAndCache(1634, 34667, 11); }
		public static string CachedString1635() { return CachedStrings[1635] ?? DecodeAndCache(1635, 34678, 9); }
		public static string CachedString1636() { return CachedStrings[1636] ?? DecodeAndCache(1636, 34687, 4); }
		public static string CachedString1637() { return CachedStrings[1637] ?? DecodeAndCache(1637, 34691, 3); }
		public static string CachedString1638() { return CachedStrings[1638] ?? DecodeAndCache(1638, 34694, 5); }
		public static string CachedString1639() { return CachedStrings[1639] ?? DecodeAndCache(1639, 34699, 5); }
		public static string CachedString1640() { return CachedStrings[1640] ?? DecodeAndCache(1640, 34704, 6); }
		public static string CachedString1641() { return CachedStrings[1641] ?? DecodeAndCache(1641, 34710, 11); }
		public static string CachedString1642() { return CachedStrings[1642] ?? DecodeAndCache(1642, 34721, 8); }
		public static string CachedString1643() { return CachedStrings[1643] ?? DecodeAndCache(1643, 34729, 5); }
		public static string CachedString1644() { return CachedStrings[1644] ?? DecodeAndCache(1644, 34734, 6); }
		public static string CachedString1645() { return CachedStrings[1645] ?? DecodeAndCache(1645, 34740, 8); }
		public static string CachedString1646() { return CachedStrings[1646] ?? DecodeAndCache(1646, 34748, 6); }
		public static string CachedString1647() { return CachedStrings[1647] ?? DecodeAndCache(1647, 34754, 24); }
		/// <summary>
		/// Slot 1648 spans 104 units: 34778 + 104 = 34882. Shorter slots 1649 through 1654 follow
		/// and reach 34938.
		/// </summary>
		public static string CachedString1648() { return CachedStrings[1648] ?? DecodeAndCache(1648, 34778, 104); }
		public static string CachedString1649() { return CachedStrings[1649] ?? DecodeAndCache(1649, 34882, 23); }
		public static string CachedString1650() { return CachedStrings[1650] ?? DecodeAndCache(1650, 34905, 4); }
		public static string CachedString1651() { return CachedStrings[1651] ?? DecodeAndCache(1651, 34909, 2); }
		public static string CachedString1652() { return CachedStrings[1652] ?? DecodeAndCache(1652, 34911, 5); }
		public static string CachedString1653() { return CachedStrings[1653] ?? DecodeAndCache(1653, 34916, 12); }
		public static string CachedString1654() { return CachedStrings[1654] ?? DecodeAndCache(1654, 34928, 10); }
		/// <summary>
		/// Slots 1655 to 1666 are twelve short spans of 2 to 5 units. The start rises 34938, 34942,
		/// 34946, 34951, 34954, 34957, 34959, 34961, 34964, 34967, 34970, 34973 and reaches 34976
		/// for slot 1667.
		/// </summary>
		public static string CachedString1655() { return CachedStrings[1655] ?? DecodeAndCache(1655, 34938, 4); }
		public static string CachedString1656() { return CachedStrings[1656] ?? DecodeAndCache(1656, 34942, 4); }
		public static string CachedString1657() { return CachedStrings[1657] ?? DecodeAndCache(1657, 34946, 5); }
		public static string CachedString1658() { return CachedStrings[1658] ?? DecodeAndCache(1658, 34951, 3); }
		public static string CachedString1659() { return CachedStrings[1659] ?? DecodeAndCache(1659, 34954, 3); }
		public static string CachedString1660() { return CachedStrings[1660] ?? DecodeAndCache(1660, 34957, 2); }
		public static string CachedString1661() { return CachedStrings[1661] ?? DecodeAndCache(1661, 34959, 2); }
		public static string CachedString1662() { return CachedStrings[1662] ?? DecodeAndCache(1662, 34961, 3); }
		public static string CachedString1663() { return CachedStrings[1663] ?? DecodeAndCache(1663, 34964, 3); }
		public static string CachedString1664() { return CachedStrings[1664] ?? DecodeAndCache(1664, 34967, 3); }
		public static string CachedString1665() { return CachedStrings[1665] ?? DecodeAndCache(1665, 34970, 3); }
		public static string CachedString1666() { return CachedStrings[1666] ?? DecodeAndCache(1666, 34973, 3); }
		public static string CachedString1667() { return CachedStrings[1667] ?? DecodeAndCache(1667, 34976, 8); }
		public static string CachedString1668() { return CachedStrings[1668] ?? DecodeAndCache(1668, 34984, 3); }
		public static string CachedString1669() { return CachedStrings[1669] ?? DecodeAndCache(1669, 34987, 20); }
		public static string CachedString1670() { return CachedStrings[1670] ?? DecodeAndCache(1670, 35007, 11); }
		public static string CachedString1671() { return CachedStrings[1671] ?? DecodeAndCache(1671, 35018, 11); }
		public static string CachedString1672() { return CachedStrings[1672] ?? DecodeAndCache(1672, 35029, 18); }
		public static string CachedString1673() { return CachedStrings[1673] ?? DecodeAndCache(1673, 35047, 17); }
		public static string CachedString1674() { return CachedStrings[1674] ?? DecodeAndCache(1674, 35064, 15); }
		public static string CachedString1675() { return CachedStrings[1675] ?? DecodeAndCache(1675, 35079, 25); }
		public static string CachedString1676() { return CachedStrings[1676] ?? DecodeAndCache(1676, 35104, 4); }
		/// <summary>
		/// Slot 1677 spans 40 units, 35108 to 35148. Slot 1679 later spans 39, 35174 + 39 = 35213.
		/// </summary>
		public static string CachedString1677() { return CachedStrings[1677] ?? DecodeAndCache(1677, 35108, 40); }
		public static string CachedString1678() { return CachedStrings[1678] ?? DecodeAndCache(1678, 35148, 26); }
		public static string CachedString1679() { return CachedStrings[1679] ?? DecodeAndCache(1679, 35174, 39); }
		public static string CachedString1680() { return CachedStrings[1680] ?? DecodeAndCache(1680, 35213, 21); }
		public static string CachedString1681() { return CachedStrings[1681] ?? DecodeAndCache(1681, 35234, 7); }
		public static string CachedString1682() { return CachedStrings[1682] ?? DecodeAndCache(1682, 35241, 23); }
		public static string CachedString1683() { return CachedStrings[1683] ?? DecodeAndCache(1683, 35264, 12); }
		public static string CachedString1684() { return CachedStrings[1684] ?? DecodeAndCache(1684, 35276, 12); }
		public static string CachedString1685() { return CachedStrings[1685] ?? DecodeAndCache(1685, 35288, 28); }
		public static string CachedString1686() { return CachedStrings[1686] ?? DecodeAndCache(1686, 35316, 4); }
		public static string CachedString1687() { return CachedStrings[1687] ?? DecodeAndCache(1687, 35320, 27); }
		/// <summary>
		/// Slots 1688 to 1690 each span 13 units, at 35347, 35360 and 35373, ending at 35386, where
		/// slot 1691 begins.
		/// </summary>
		public static string CachedString1688() { return CachedStrings[1688] ?? DecodeAndCache(1688, 35347, 13); }
		public static string CachedString1689() { return CachedStrings[1689] ?? DecodeAndCache(1689, 35360, 13); }
		public static string CachedString1690() { return CachedStrings[1690] ?? DecodeAndCache(1690, 35373, 13); }
		public static string CachedString1691() { return CachedStrings[1691] ?? DecodeAndCache(1691, 35386, 6); }
		public static string CachedString1692() { return CachedStrings[1692] ?? DecodeAndCache(1692, 35392, 17); }
		public static string CachedString1693() { return CachedStrings[1693] ?? DecodeAndCache(1693, 35409, 7); }
		public static string CachedString1694() { return CachedStrings[1694] ?? DecodeAndCache(1694, 35416, 7); }
		public static string CachedString1695() { return CachedStrings[1695] ?? DecodeAndCache(1695, 35423, 9); }
		public static string CachedString1696() { return CachedStrings[1696] ?? DecodeAndCache(1696, 35432, 8); }
		/// <summary>
		/// Slots 1697 to 1700 each span 7 units: 35440, 35447, 35454, 35461, ending at 35468, the
		/// start of slot 1701.
		/// </summary>
		public static string CachedString1697() { return CachedStrings[1697] ?? DecodeAndCache(1697, 35440, 7); }
		public static string CachedString1698() { return CachedStrings[1698] ?? DecodeAndCache(1698, 35447, 7); }
		public static string CachedString1699() { return CachedStrings[1699] ?? DecodeAndCache(1699, 35454, 7); }
		public static string CachedString1700() { return CachedStrings[1700] ?? DecodeAndCache(1700, 35461, 7); }
		public static string CachedString1701() { return CachedStrings[1701] ?? DecodeAndCache(1701, 35468, 6); }
		public static string CachedString1702() { return CachedStrings[1702] ?? DecodeAndCache(1702, 35474, 8); }
		public static string CachedString1703() { return CachedStrings[1703] ?? DecodeAndCache(1703, 35482, 19); }
		public static string CachedString1704() { return CachedStrings[1704] ?? DecodeAndCache(1704, 35501, 8); }
		public static string CachedString1705() { return CachedStrings[1705] ?? DecodeAndCache(1705, 35509, 28); }
		public static string CachedString1706() { return CachedStrings[1706] ?? DecodeAndCache(1706, 35537, 29); }
		public static string CachedString1707() { return CachedStrings[1707] ?? DecodeAndCache(1707, 35566, 5); }
		public static string CachedString1708() { return CachedStrings[1708] ?? DecodeAndCache(1708, 35571, 18); }
		public static string CachedString1709() { return CachedStrings[1709] ?? DecodeAndCache(1709, 35589, 31); }
		public static string CachedString1710() { return CachedStrings[1710] ?? DecodeAndCache(1710, 35620, 21); }
		public static string CachedString1711() { return CachedStrings[1711] ?? DecodeAndCache(1711, 35641, 38); }
		public static string CachedString1712() { return CachedStrings[1712] ?? DecodeAndCache(1712, 35679, 14); }
		/// <summary>
		/// Slot 1713 spans 52 units: 35693 + 52 = 35745.
		/// </summary>
		public static string CachedString1713() { return CachedStrings[1713] ?? DecodeAndCache(1713, 35693, 52); }
		public static string CachedString1714() { return CachedStrings[1714] ?? DecodeAndCache(1714, 35745, 15); }
		/// <summary>
		/// Slots 1715 to 1718 are four 12-unit spans at 35760, 35772, 35784 and 35796, ending at
		/// 35808, where slot 1719 starts.
		/// </summary>
		public static string CachedString1715() { return CachedStrings[1715] ?? DecodeAndCache(1715, 35760, 12); }
		public static string CachedString1716() { return CachedStrings[1716] ?? DecodeAndCache(1716, 35772, 12); }
		public static string CachedString1717() { return CachedStrings[1717] ?? DecodeAndCache(1717, 35784, 12); }
		public static string CachedString1718() { return CachedStrings[1718] ?? DecodeAndCache(1718, 35796, 12); }
		public static string CachedString1719() { return CachedStrings[1719] ?? DecodeAndCache(1719, 35808, 9); }
		public static string CachedString1720() { return CachedStrings[1720] ?? DecodeAndCache(1720, 35817, 30); }
		public static string CachedString1721() { return CachedStrings[1721] ?? DecodeAndCache(1721, 35847, 8); }
		/// <summary>
		/// Slots 1722 and 1724 both span 45 units with a 12-unit slot between them: 35855 + 45 =
		/// 35900, 35900 + 12 = 35912, 35912 + 45 = 35957.
		/// </summary>
		public static string CachedString1722() { return CachedStrings[1722] ?? DecodeAndCache(1722, 35855, 45); }
		public static string CachedString1723() { return CachedStrings[1723] ?? DecodeAndCache(1723, 35900, 12); }
		public static string CachedString1724() { return CachedStrings[1724] ?? DecodeAndCache(1724, 35912, 45); }
		public static string CachedString1725() { return CachedStrings[1725] ?? DecodeAndCache(1725, 35957, 12); }
		public static string CachedString1726() { return CachedStrings[1726] ?? DecodeAndCache(1726, 35969, 7); }
		public static string CachedString1727() { return CachedStrings[1727] ?? DecodeAndCache(1727, 35976, 3); }
		public static string CachedString1728() { return CachedStrings[1728] ?? DecodeAndCache(1728, 35979, 14); }
		public static string CachedString1729() { return CachedStrings[1729] ?? DecodeAndCache(1729, 35993, 34); }
		public static string CachedString1730() { return CachedStrings[1730] ?? DecodeAndCache(1730, 36027, 17); }
		public static string CachedString1731() { return CachedStrings[1731] ?? DecodeAndCache(1731, 36044, 6); }
		public static string CachedString1732() { return CachedStrings[1732] ?? DecodeAndCache(1732, 36050, 16); }
		public static string CachedString1733() { return CachedStrings[1733] ?? DecodeAndCache(1733, 36066, 19); }
		public static string CachedString1734() { return CachedStrings[1734] ?? DecodeAndCache(1734, 36085, 4); }
		public static string CachedString1735() { return CachedStrings[1735] ?? DecodeAndCache(1735, 36089, 4); }
		public static string CachedString1736() { return CachedStrings[1736] ?? DecodeAndCache(1736, 36093, 15); }
		public static string CachedString1737() { return CachedStrings[1737] ?? DecodeAndCache(1737, 36108, 13); }
		public static string CachedString1738() { return CachedStrings[1738] ?? DecodeAndCache(1738, 36121, 17); }
		public static string CachedString1739() { return CachedStrings[1739] ?? DecodeAndCache(1739, 36138, 10); }
		public static string CachedString1740() { return CachedStrings[1740] ?? DecodeAndCache(1740, 36148, 8); }
		public static string CachedString1741() { return CachedStrings[1741] ?? DecodeAndCache(1741, 36156, 15); }
		public static string CachedString1742() { return CachedStrings[1742] ?? DecodeAndCache(1742, 36171, 4); }
		public static string CachedString1743() { return CachedStrings[1743] ?? DecodeAndCache(1743, 36175, 7); }
		public static string CachedString1744() { return CachedStrings[1744] ?? DecodeAndCache(1744, 36182, 7); }
		public static string CachedString1745() { return CachedStrings[1745] ?? DecodeAndCache(1745, 36189, 5); }
		public static string CachedString1746() { return CachedStrings[1746] ?? DecodeAndCache(1746, 36194, 4); }
		/// <summary>
		/// Slot 1747 spans 70 units: 36198 + 70 = 36268, the start of slot 1748.
		/// </summary>
		public static string CachedString1747() { return CachedStrings[1747] ?? DecodeAndCache(1747, 36198, 70); }
		public static string CachedString1748() { return CachedStrings[1748] ?? DecodeAndCache(1748, 36268, 23); }
		public static string CachedString1749() { return CachedStrings[1749] ?? DecodeAndCache(1749, 36291, 16); }
		public static string CachedString1750() { return CachedStrings[1750] ?? DecodeAndCache(1750, 36307, 23); }
		public static string CachedString1751() { return CachedStrings[1751] ?? DecodeAndCache(1751, 36330, 19); }
		public static string CachedString1752() { return CachedStrings[1752] ?? DecodeAndCache(1752, 36349, 14); }
		public static string CachedString1753() { return CachedStrings[1753] ?? DecodeAndCache(1753, 36363, 20); }
		public static string CachedString1754() { return CachedStrings[1754] ?? DecodeAndCache(1754, 36383, 22); }
		public static string CachedString1755() { return CachedStrings[1755] ?? DecodeAndCache(1755, 36405, 22); }
		public static string CachedString1756() { return CachedStrings[1756] ?? DecodeAndCache(1756, 36427, 21); }
		public static string CachedString1757() { return CachedStrings[1757] ?? DecodeAndCache(1757, 36448, 13); }
		public static string CachedString1758() { return CachedStrings[1758] ?? DecodeAndCache(1758, 36461, 12); }
		public static string CachedString1759() { return CachedStrings[1759] ?? DecodeAndCache(1759, 36473, 7); }
		public static string CachedString1760() { return CachedStrings[1760] ?? DecodeAndCache(1760, 36480, 4); }
		public static string CachedString1761() { return CachedStrings[1761] ?? DecodeAndCache(1761, 36484, 14); }
		public static string CachedString1762() { return CachedStrings[1762] ?? DecodeAndCache(1762, 36498, 15); }
		public static string CachedString1763() { return CachedStrings[1763] ?? DecodeAndCache(1763, 36513, 8); }
		public static string CachedString1764() { return CachedStrings[1764] ?? DecodeAndCache(1764, 36521, 9); }
		public static string CachedString1765() { return CachedStrings[1765] ?? DecodeAndCache(1765, 36530, 6); }
		public static string CachedString1766() { return CachedStrings[1766] ?? DecodeAndCache(1766, 36536, 14); }
		/// <summary>
		/// Slots 1767 and 1768 are 2-unit spans at 36550 and 36552. Slot 1769 then begins at 36554.
		/// </summary>
		public static string CachedString1767() { return CachedStrings[1767] ?? DecodeAndCache(1767, 36550, 2); }
		public static string CachedString1768() { return CachedStrings[1768] ?? DecodeAndCache(1768, 36552, 2); }
		public static string CachedString1769() { return CachedStrings[1769] ?? DecodeAndCache(1769, 36554, 4); }
		public static string CachedString1770() { return CachedStrings[1770] ?? DecodeAndCache(1770, 36558, 6); }
		public static string CachedString1771() { return CachedStrings[1771] ?? DecodeAndCache(1771, 36564, 19); }
		public static string CachedString1772() { return CachedStrings[1772] ?? DecodeAndCache(1772, 36583, 28); }
		public static string CachedString1773() { return CachedStrings[1773] ?? DecodeAndCache(1773, 36611, 13); }
		public static string CachedString1774() { return CachedStrings[1774] ?? DecodeAndCache(1774, 36624, 22); }
		public static string CachedString1775() { return CachedStrings[1775] ?? DecodeAndCache(1775, 36646, 23); }
		public static string CachedString1776() { return CachedStrings[1776] ?? DecodeAndCache(1776, 36669, 19); }
		public static string CachedString1777() { return CachedStrings[1777] ?? DecodeAndCache(1777, 36688, 7); }
		public static string CachedString1778() { return CachedStrings[1778] ?? DecodeAndCache(1778, 36695, 29); }
		public static string CachedString1779() { return CachedStrings[1779] ?? DecodeAndCache(1779, 36724, 21); }
		public static string CachedString1780() { return CachedStrings[1780] ?? DecodeAndCache(1780, 36745, 34); }
		public static string CachedString1781() { return CachedStrings[1781] ?? DecodeAndCache(1781, 36779, 7); }
		public static string CachedString1782() { return CachedStrings[1782] ?? DecodeAndCache(1782, 36786, 29); }
		/// <summary>
		/// Slot 1783 spans 53 units, 36815 to 36868. From here to the end most spans run 15 to 49
		/// units, including two 49-unit spans at 37046 and 37178.
		/// </summary>
		public static string CachedString1783() { return CachedStrings[1783] ?? DecodeAndCache(1783, 36815, 53); }
		public static string CachedString1784() { return CachedStrings[1784] ?? DecodeAndCache(1784, 36868, 24); }
		public static string CachedString1785() { return CachedStrings[1785] ?? DecodeAndCache(1785, 36892, 9); }
		public static string CachedString1786() { return CachedStrings[1786] ?? DecodeAndCache(1786, 36901, 33); }
		public static string CachedString1787() { return CachedStrings[1787] ?? DecodeAndCache(1787, 36934, 47); }
		public static string CachedString1788() { return CachedStrings[1788] ?? DecodeAndCache(1788, 36981, 39); }
		public static string CachedString1789() { return CachedStrings[1789] ?? DecodeAndCache(1789, 37020, 26); }
		public static string CachedString1790() { return CachedStrings[1790] ?? DecodeAndCache(1790, 37046, 49); }
		public static string CachedString1791() { return CachedStrings[1791] ?? DecodeAndCache(1791, 37095, 20); }
		public static string CachedString1792() { return CachedStrings[1792] ?? DecodeAndCache(1792, 37115, 10); }
		public static string CachedString1793() { return CachedStrings[1793] ?? DecodeAndCache(1793, 37125, 23); }
		public static string CachedString1794() { return CachedStrings[1794] ?? DecodeAndCache(1794, 37148, 30); }
		public static string CachedString1795() { return CachedStrings[1795] ?? DecodeAndCache(1795, 37178, 49); }
		public static string CachedString1796() { return CachedStrings[1796] ?? DecodeAndCache(1796, 37227, 15); }
		public static string CachedString1797() { return CachedStrings[1797] ?? DecodeAndCache(1797, 37242, 21); }
		public static string CachedString1798() { return CachedStrings[1798] ?? DecodeAndCache(1798, 37263, 32); }
		public static string CachedString1799() { return CachedStrings[1799] ?? DecodeAndCache(1799, 37295, 15); }
		public static string CachedString1800() { return CachedStrings[1800] ?? DecodeAndCache(1800, 37310, 21); }
		public static string CachedString1801() { return CachedStrings[1801] ?? DecodeAndCache(1801, 37331, 25); }
		public static string CachedString1802() { return CachedStrings[1802] ?? DecodeAndCache(1802, 37356, 24); }
		/// <summary>
		/// Slot 1803 spans 42 units: 37380 + 42 = 37422, the start of slot 1804.
		/// </summary>
		public static string CachedString1803() { return CachedStrings[1803] ?? DecodeAndCache(1803, 37380, 42); }
		public static string CachedString1804() { return CachedStrings[1804] ?? DecodeAndCache(1804, 37422, 18); }
		/// <summary>
		/// Slot 1805 is the highest index here, so CachedStrings must accept index 1805 or the read
		/// on the left fails before the fallback can run. Its span ends at 37440 + 21 = 37461. An
		/// accessor added after it would keep the packing only by starting there.
		/// </summary>
		public static string CachedString1805() { return CachedStrings[1805] ?? DecodeAndCache(1805, 37440, 21); }
	}
}
