/*
 * Returns entries 371 through 739 of a shared string table, one public static accessor per entry.
 * Each accessor reads its own slot of CachedStrings and calls DecodeAndCache only when that slot
 * is null. The call receives the slot index, a start value and a length. Across this range each
 * start equals the previous start plus the previous length, so the 369 entries cover one unbroken
 * span from 13589 to 18602, which is 5013 units. CachedStrings is the only state the accessors
 * share, and none of them needs another to have run first.
 */
namespace Localization
{
	internal partial class StringTable
	{
		/// <summary>
		/// Opens the span at 13589 with length 5. Because every later start is derived from this
		/// one, keeping the entries contiguous means a change here shifts all of them. For example,
		/// a length of 6 would move entry 372 from 13594 to 13595, and every following start would
		/// move by one as well.
		/// </summary>
		public static string StringEntry371()
		{
			// The ?? operator evaluates its right side only when slot 371 is null. Once the slot
			// holds a string, the DecodeAndCache call is skipped. If the slot stays null, for
			// instance because the call returned null, every call to this accessor makes the call
			// again.
			return StringTable.CachedStrings[371] ?? StringTable.DecodeAndCache(371, 13589, 5);
		}

		public static string StringEntry372()
		{
			// The start 13594 is 13589 + 5, the start and length of entry 371. Every later start
			// in this range follows the same rule: previous start plus previous length.
			return StringTable.CachedStrings[372] ?? StringTable.DecodeAndCache(372, 13594, 8);
		}

		public static string StringEntry373()
		{
			// Length 1 is the smallest in this range, so entry 374 begins just one past this
			// start, at 13603.
			return StringTable.CachedStrings[373] ?? StringTable.DecodeAndCache(373, 13602, 1);
		}

		public static string StringEntry374()
		{
			return StringTable.CachedStrings[374] ?? StringTable.DecodeAndCache(374, 13603, 6);
		}

		public static string StringEntry375()
		{
			// Lengths are uneven. This entry has length 33, so entry 376 starts at 13609 + 33 =
			// 13642. No start can be computed from the index with a fixed stride; it only comes
			// from summing the lengths before it.
			return StringTable.CachedStrings[375] ?? StringTable.DecodeAndCache(375, 13609, 33);
		}

		public static string StringEntry376()
		{
			return StringTable.CachedStrings[376] ?? StringTable.DecodeAndCache(376, 13642, 36);
		}

		public static string StringEntry377()
		{
			// The first argument repeats the index used on the left of the ??. When an accessor is
			// copied for a new entry, both numbers must change together, or the slot read and the
			// number passed to the call will name different entries.
			return StringTable.CachedStrings[377] ?? StringTable.DecodeAndCache(377, 13678, 39);
		}

		public static string StringEntry378()
		{
			return StringTable.CachedStrings[378] ?? StringTable.DecodeAndCache(378, 13717, 40);
		}

		public static string StringEntry379()
		{
			return StringTable.CachedStrings[379] ?? StringTable.DecodeAndCache(379, 13757, 34);
		}

		public static string StringEntry380()
		{
			return StringTable.CachedStrings[380] ?? StringTable.DecodeAndCache(380, 13791, 30);
		}

		public static string StringEntry381()
		{
			return StringTable.CachedStrings[381] ?? StringTable.DecodeAndCache(381, 13821, 37);
		}

		public static string StringEntry382()
		{
			return StringTable.CachedStrings[382] ?? StringTable.DecodeAndCache(382, 13858, 29);
		}

		public static string StringEntry383()
		{
			// Entries 383 to 385 have lengths 43, 48 and 46, which move the start from 13887 to
			// 13930, 13978 and then 14024, where entry 386 begins.
			return StringTable.CachedStrings[383] ?? StringTable.DecodeAndCache(383, 13887, 43);
		}

		public static string StringEntry384()
		{
			return StringTable.CachedStrings[384] ?? StringTable.DecodeAndCache(384, 13930, 48);
		}

		public static string StringEntry385()
		{
			return StringTable.CachedStrings[385] ?? StringTable.DecodeAndCache(385, 13978, 46);
		}

		public static string StringEntry386()
		{
			return StringTable.CachedStrings[386] ?? StringTable.DecodeAndCache(386, 14024, 26);
		}

		public static string StringEntry387()
		{
			return StringTable.CachedStrings[387] ?? StringTable.DecodeAndCache(387, 14050, 46);
		}

		public static string StringEntry388()
		{
			// Length 55 takes this entry from 14096 to 14151. Entry 389 then adds 70, reaching
			// 14221.
			return StringTable.CachedStrings[388] ?? StringTable.DecodeAndCache(388, 14096, 55);
		}

		public static string StringEntry389()
		{
			return StringTable.CachedStrings[389] ?? StringTable.DecodeAndCache(389, 14151, 70);
		}

		public static string StringEntry390()
		{
			return StringTable.CachedStrings[390] ?? StringTable.DecodeAndCache(390, 14221, 44);
		}

		public static string StringEntry391()
		{
			return StringTable.CachedStrings[391] ?? StringTable.DecodeAndCache(391, 14265, 22);
		}

		public static string StringEntry392()
		{
			return StringTable.CachedStrings[392] ?? StringTable.DecodeAndCache(392, 14287, 17);
		}

		public static string StringEntry393()
		{
			// Entry 393 covers 14304 up to but not including 14338, which is exactly where entry
			// 394 starts. So the end of one entry is never inside the next.
			return StringTable.CachedStrings[393] ?? StringTable.DecodeAndCache(393, 14304, 34);
		}

		public static string StringEntry394()
		{
			return StringTable.CachedStrings[394] ?? StringTable.DecodeAndCache(394, 14338, 31);
		}

		public static string StringEntry395()
		{
			// Entries 395 through 398 are short, with lengths 6, 5, 6 and 6. They step the start
			// from 14369 through 14375, 14380 and 14386 to 14392.
			return StringTable.CachedStrings[395] ?? StringTable.DecodeAndCache(395, 14369, 6);
		}

		public static string StringEntry396()
		{
			return StringTable.CachedStrings[396] ?? StringTable.DecodeAndCache(396, 14375, 5);
		}

		public static string StringEntry397()
		{
			return StringTable.CachedStrings[397] ?? StringTable.DecodeAndCache(397, 14380, 6);
		}

		public static string StringEntry398()
		{
			return StringTable.CachedStrings[398] ?? StringTable.DecodeAndCache(398, 14386, 6);
		}

		public static string StringEntry399()
		{
			// Length 21 here moves the next start from 14392 to 14413, the start of entry 400.
			return StringTable.CachedStrings[399] ?? StringTable.DecodeAndCache(399, 14392, 21);
		}

		public static string StringEntry400()
		{
			return StringTable.CachedStrings[400] ?? StringTable.DecodeAndCache(400, 14413, 5);
		}

		public static string StringEntry401()
		{
			return StringTable.CachedStrings[401] ?? StringTable.DecodeAndCache(401, 14418, 6);
		}

		public static string StringEntry402()
		{
			// Entries 400 to 402 add 5, 6 and 6 to 14413, which ends at 14430, where the longer
			// entry 403 begins.
			return StringTable.CachedStrings[402] ?? StringTable.DecodeAndCache(402, 14424, 6);
		}

		public static string StringEntry403()
		{
			return StringTable.CachedStrings[403] ?? StringTable.DecodeAndCache(403, 14430, 53);
		}

		public static string StringEntry404()
		{
			return StringTable.CachedStrings[404] ?? StringTable.DecodeAndCache(404, 14483, 42);
		}

		public static string StringEntry405()
		{
			// Entries 403, 404 and 405 have lengths 53, 42 and 70. Together they advance 165
			// units, from 14430 to 14595.
			return StringTable.CachedStrings[405] ?? StringTable.DecodeAndCache(405, 14525, 70);
		}

		public static string StringEntry406()
		{
			// Each accessor is public static, but its visibility is capped by the internal class
			// that contains it.
			return StringTable.CachedStrings[406] ?? StringTable.DecodeAndCache(406, 14595, 7);
		}

		public static string StringEntry407()
		{
			return StringTable.CachedStrings[407] ?? StringTable.DecodeAndCache(407, 14602, 20);
		}

		public static string StringEntry408()
		{
			return StringTable.CachedStrings[408] ?? StringTable.DecodeAndCache(408, 14622, 27);
		}

		public static string StringEntry409()
		{
			return StringTable.CachedStrings[409] ?? StringTable.DecodeAndCache(409, 14649, 29);
		}

		public static string StringEntry410()
		{
			return StringTable.CachedStrings[410] ?? StringTable.DecodeAndCache(410, 14678, 24);
		}

		public static string StringEntry411()
		{
			// Length 67 moves the start from 14702 to 14769. Entry 412 then adds 54, reaching
			// 14823.
			return StringTable.CachedStrings[411] ?? StringTable.DecodeAndCache(411, 14702, 67);
		}

		public static string StringEntry412()
		{
			return StringTable.CachedStrings[412] ?? StringTable.DecodeAndCache(412, 14769, 54);
		}

		public static string StringEntry413()
		{
			return StringTable.CachedStrings[413] ?? StringTable.DecodeAndCache(413, 14823, 37);
		}

		public static string StringEntry414()
		{
			return StringTable.CachedStrings[414] ?? StringTable.DecodeAndCache(414, 14860, 34);
		}

		public static string StringEntry415()
		{
			return StringTable.CachedStrings[415] ?? StringTable.DecodeAndCache(415, 14894, 37);
		}

		public static string StringEntry416()
		{
			return StringTable.CachedStrings[416] ?? StringTable.DecodeAndCache(416, 14931, 38);
		}

		public static string StringEntry417()
		{
			return StringTable.CachedStrings[417] ?? StringTable.DecodeAndCache(417, 14969, 34);
		}

		public static string StringEntry418()
		{
			return StringTable.CachedStrings[418] ?? StringTable.DecodeAndCache(418, 15003, 30);
		}

		public static string StringEntry419()
		{
			// Length 24 ends this entry at 15057, the start of entry 420.
			return StringTable.CachedStrings[419] ?? StringTable.DecodeAndCache(419, 15033, 24);
		}

		public static string StringEntry420()
		{
			// Entries 420 and 421 have lengths 2 and 3, so entry 422 starts at 15057 + 5 = 15062.
			return StringTable.CachedStrings[420] ?? StringTable.DecodeAndCache(420, 15057, 2);
		}

		public static string StringEntry421()
		{
			return StringTable.CachedStrings[421] ?? StringTable.DecodeAndCache(421, 15059, 3);
		}

		public static string StringEntry422()
		{
			return StringTable.CachedStrings[422] ?? StringTable.DecodeAndCache(422, 15062, 8);
		}

		public static string StringEntry423()
		{
			// Length 15 here and 12 in entry 424 take the start from 15070 to 15085 and then
			// 15097.
			return StringTable.CachedStrings[423] ?? StringTable.DecodeAndCache(423, 15070, 15);
		}

		public static string StringEntry424()
		{
			return StringTable.CachedStrings[424] ?? StringTable.DecodeAndCache(424, 15085, 12);
		}

		public static string StringEntry425()
		{
			return StringTable.CachedStrings[425] ?? StringTable.DecodeAndCache(425, 15097, 5);
		}

		public static string StringEntry426()
		{
			return StringTable.CachedStrings[426] ?? StringTable.DecodeAndCache(426, 15102, 13);
		}

		public static string StringEntry427()
		{
			return StringTable.CachedStrings[427] ?? StringTable.DecodeAndCache(427, 15115, 3);
		}

		public static string StringEntry428()
		{
			// Entry 427 (length 3) and this entry (length 4) place entry 429 at 15115 + 7 = 15122.
			return StringTable.CachedStrings[428] ?? StringTable.DecodeAndCache(428, 15118, 4);
		}

		public static string StringEntry429()
		{
			return StringTable.CachedStrings[429] ?? StringTable.DecodeAndCache(429, 15122, 15);
		}

		public static string StringEntry430()
		{
			return StringTable.CachedStrings[430] ?? StringTable.DecodeAndCache(430, 15137, 10);
		}

		public static string StringEntry431()
		{
			return StringTable.CachedStrings[431] ?? StringTable.DecodeAndCache(431, 15147, 17);
		}

		public static string StringEntry432()
		{
			return StringTable.CachedStrings[432] ?? StringTable.DecodeAndCache(432, 15164, 15);
		}

		public static string StringEntry433()
		{
			return StringTable.CachedStrings[433] ?? StringTable.DecodeAndCache(433, 15179, 11);
		}

		public static string StringEntry434()
		{
			return StringTable.CachedStrings[434] ?? StringTable.DecodeAndCache(434, 15190, 4);
		}

		public static string StringEntry435()
		{
			return StringTable.CachedStrings[435] ?? StringTable.DecodeAndCache(435, 15194, 19);
		}

		public static string StringEntry436()
		{
			// Length 33 moves the start from 15213 to 15246.
			return StringTable.CachedStrings[436] ?? StringTable.DecodeAndCache(436, 15213, 33);
		}

		public static string StringEntry437()
		{
			return StringTable.CachedStrings[437] ?? StringTable.DecodeAndCache(437, 15246, 10);
		}

		public static string StringEntry438()
		{
			return StringTable.CachedStrings[438] ?? StringTable.DecodeAndCache(438, 15256, 21);
		}

		public static string StringEntry439()
		{
			return StringTable.CachedStrings[439] ?? StringTable.DecodeAndCache(439, 15277, 7);
		}

		public static string StringEntry440()
		{
			return StringTable.CachedStrings[440] ?? StringTable.DecodeAndCache(440, 15284, 14);
		}

		public static string StringEntry441()
		{
			return StringTable.CachedStrings[441] ?? StringTable.DecodeAndCache(441, 15298, 3);
		}

		public static string StringEntry442()
		{
			// Entry 441 has length 3 and this one has 27, so entry 443 starts at 15298 + 30 =
			// 15328.
			return StringTable.CachedStrings[442] ?? StringTable.DecodeAndCache(442, 15301, 27);
		}

		public static string StringEntry443()
		{
			return StringTable.CachedStrings[443] ?? StringTable.DecodeAndCache(443, 15328, 4);
		}

		public static string StringEntry444()
		{
			return StringTable.CachedStrings[444] ?? StringTable.DecodeAndCache(444, 15332, 21);
		}

		public static string StringEntry445()
		{
			return StringTable.CachedStrings[445] ?? StringTable.DecodeAndCache(445, 15353, 11);
		}

		public static string StringEntry446()
		{
			return StringTable.CachedStrings[446] ?? StringTable.DecodeAndCache(446, 15364, 19);
		}

		public static string StringEntry447()
		{
			return StringTable.CachedStrings[447] ?? StringTable.DecodeAndCache(447, 15383, 8);
		}

		public static string StringEntry448()
		{
			// Length 17 ends this entry at 15408, the start of entry 449.
			return StringTable.CachedStrings[448] ?? StringTable.DecodeAndCache(448, 15391, 17);
		}

		public static string StringEntry449()
		{
			return StringTable.CachedStrings[449] ?? StringTable.DecodeAndCache(449, 15408, 13);
		}

		public static string StringEntry450()
		{
			return StringTable.CachedStrings[450] ?? StringTable.DecodeAndCache(450, 15421, 12);
		}

		public static string StringEntry451()
		{
			return StringTable.CachedStrings[451] ?? StringTable.DecodeAndCache(451, 15433, 9);
		}

		public static string StringEntry452()
		{
			return StringTable.CachedStrings[452] ?? StringTable.DecodeAndCache(452, 15442, 11);
		}

		public static string StringEntry453()
		{
			return StringTable.CachedStrings[453] ?? StringTable.DecodeAndCache(453, 15453, 12);
		}

		public static string StringEntry454()
		{
			// Entries 454 through 461 are all short: 2, 4, 3, 2, 2, 3, 5 and 2. Their lengths sum
			// to 23, so the run ends at 15465 + 23 = 15488, where entry 462 begins.
			return StringTable.CachedStrings[454] ?? StringTable.DecodeAndCache(454, 15465, 2);
		}

		public static string StringEntry455()
		{
			return StringTable.CachedStrings[455] ?? StringTable.DecodeAndCache(455, 15467, 4);
		}

		public static string StringEntry456()
		{
			return StringTable.CachedStrings[456] ?? StringTable.DecodeAndCache(456, 15471, 3);
		}

		public static string StringEntry457()
		{
			return StringTable.CachedStrings[457] ?? StringTable.DecodeAndCache(457, 15474, 2);
		}

		public static string StringEntry458()
		{
			return StringTable.CachedStrings[458] ?? StringTable.DecodeAndCache(458, 15476, 2);
		}

		public static string StringEntry459()
		{
			// Inside that short run, entry 459 starts at 15478 because entries 457 and 458 each
			// added 2 after 15474.
			return StringTable.CachedStrings[459] ?? StringTable.DecodeAndCache(459, 15478, 3);
		}

		public static string StringEntry460()
		{
			return StringTable.CachedStrings[460] ?? StringTable.DecodeAndCache(460, 15481, 5);
		}

		public static string StringEntry461()
		{
			return StringTable.CachedStrings[461] ?? StringTable.DecodeAndCache(461, 15486, 2);
		}

		public static string StringEntry462()
		{
			return StringTable.CachedStrings[462] ?? StringTable.DecodeAndCache(462, 15488, 6);
		}

		public static string StringEntry463()
		{
			return StringTable.CachedStrings[463] ?? StringTable.DecodeAndCache(463, 15494, 22);
		}

		public static string StringEntry464()
		{
			// Entry 463 ends at 15516 (15494 + 22). This entry's length of 50 then carries the
			// start to 15566.
			return StringTable.CachedStrings[464] ?? StringTable.DecodeAndCache(464, 15516, 50);
		}

		public static string StringEntry465()
		{
			return StringTable.CachedStrings[465] ?? StringTable.DecodeAndCache(465, 15566, 8);
		}

		public static string StringEntry466()
		{
			return StringTable.CachedStrings[466] ?? StringTable.DecodeAndCache(466, 15574, 13);
		}

		public static string StringEntry467()
		{
			return StringTable.CachedStrings[467] ?? StringTable.DecodeAndCache(467, 15587, 18);
		}

		public static string StringEntry468()
		{
			return StringTable.CachedStrings[468] ?? StringTable.DecodeAndCache(468, 15605, 4);
		}

		public static string StringEntry469()
		{
			// Length 68 takes the start from 15609 to 15677.
			return StringTable.CachedStrings[469] ?? StringTable.DecodeAndCache(469, 15609, 68);
		}

		public static string StringEntry470()
		{
			return StringTable.CachedStrings[470] ?? StringTable.DecodeAndCache(470, 15677, 25);
		}

		public static string StringEntry471()
		{
			return StringTable.CachedStrings[471] ?? StringTable.DecodeAndCache(471, 15702, 17);
		}

		public static string StringEntry472()
		{
			return StringTable.CachedStrings[472] ?? StringTable.DecodeAndCache(472, 15719, 13);
		}

		public static string StringEntry473()
		{
			return StringTable.CachedStrings[473] ?? StringTable.DecodeAndCache(473, 15732, 8);
		}

		public static string StringEntry474()
		{
			return StringTable.CachedStrings[474] ?? StringTable.DecodeAndCache(474, 15740, 5);
		}

		public static string StringEntry475()
		{
			return StringTable.CachedStrings[475] ?? StringTable.DecodeAndCache(475, 15745, 5);
		}

		public static string StringEntry476()
		{
			// Length 16 ends at 15766, and entry 477 occupies only the single unit 15766.
			return StringTable.CachedStrings[476] ?? StringTable.DecodeAndCache(476, 15750, 16);
		}

		public static string StringEntry477()
		{
			return StringTable.CachedStrings[477] ?? StringTable.DecodeAndCache(477, 15766, 1);
		}

		public static string StringEntry478()
		{
			return StringTable.CachedStrings[478] ?? StringTable.DecodeAndCache(478, 15767, 7);
		}

		public static string StringEntry479()
		{
			return StringTable.CachedStrings[479] ?? StringTable.DecodeAndCache(479, 15774, 5);
		}

		public static string StringEntry480()
		{
			return StringTable.CachedStrings[480] ?? StringTable.DecodeAndCache(480, 15779, 8);
		}

		public static string StringEntry481()
		{
			return StringTable.CachedStrings[481] ?? StringTable.DecodeAndCache(481, 15787, 6);
		}

		public static string StringEntry482()
		{
			// Length 15 moves the start from 15793 to 15808.
			return StringTable.CachedStrings[482] ?? StringTable.DecodeAndCache(482, 15793, 15);
		}

		public static string StringEntry483()
		{
			return StringTable.CachedStrings[483] ?? StringTable.DecodeAndCache(483, 15808, 5);
		}

		public static string StringEntry484()
		{
			return StringTable.CachedStrings[484] ?? StringTable.DecodeAndCache(484, 15813, 11);
		}

		public static string StringEntry485()
		{
			return StringTable.CachedStrings[485] ?? StringTable.DecodeAndCache(485, 15824, 5);
		}

		public static string StringEntry486()
		{
			return StringTable.CachedStrings[486] ?? StringTable.DecodeAndCache(486, 15829, 7);
		}

		public static string StringEntry487()
		{
			return StringTable.CachedStrings[487] ?? StringTable.DecodeAndCache(487, 15836, 8);
		}

		public static string StringEntry488()
		{
			return StringTable.CachedStrings[488] ?? StringTable.DecodeAndCache(488, 15844, 9);
		}

		public static string StringEntry489()
		{
			// Length 22 ends this entry at 15875, where entry 490 starts.
			return StringTable.CachedStrings[489] ?? StringTable.DecodeAndCache(489, 15853, 22);
		}

		public static string StringEntry490()
		{
			return StringTable.CachedStrings[490] ?? StringTable.DecodeAndCache(490, 15875, 17);
		}

		public static string StringEntry491()
		{
			return StringTable.CachedStrings[491] ?? StringTable.DecodeAndCache(491, 15892, 11);
		}

		public static string StringEntry492()
		{
			return StringTable.CachedStrings[492] ?? StringTable.DecodeAndCache(492, 15903, 8);
		}

		public static string StringEntry493()
		{
			return StringTable.CachedStrings[493] ?? StringTable.DecodeAndCache(493, 15911, 7);
		}

		public static string StringEntry494()
		{
			return StringTable.CachedStrings[494] ?? StringTable.DecodeAndCache(494, 15918, 6);
		}

		public static string StringEntry495()
		{
			return StringTable.CachedStrings[495] ?? StringTable.DecodeAndCache(495, 15924, 5);
		}

		public static string StringEntry496()
		{
			return StringTable.CachedStrings[496] ?? StringTable.DecodeAndCache(496, 15929, 5);
		}

		public static string StringEntry497()
		{
			// Entries 497 through 504 have lengths 3, 4, 2, 3, 1, 5, 4 and 5. They sum to 27 and
			// end at 15934 + 27 = 15961, the start of entry 505.
			return StringTable.CachedStrings[497] ?? StringTable.DecodeAndCache(497, 15934, 3);
		}

		public static string StringEntry498()
		{
			return StringTable.CachedStrings[498] ?? StringTable.DecodeAndCache(498, 15937, 4);
		}

		public static string StringEntry499()
		{
			return StringTable.CachedStrings[499] ?? StringTable.DecodeAndCache(499, 15941, 2);
		}

		public static string StringEntry500()
		{
			return StringTable.CachedStrings[500] ?? StringTable.DecodeAndCache(500, 15943, 3);
		}

		public static string StringEntry501()
		{
			return StringTable.CachedStrings[501] ?? StringTable.DecodeAndCache(501, 15946, 1);
		}

		public static string StringEntry502()
		{
			return StringTable.CachedStrings[502] ?? StringTable.DecodeAndCache(502, 15947, 5);
		}

		public static string StringEntry503()
		{
			return StringTable.CachedStrings[503] ?? StringTable.DecodeAndCache(503, 15952, 4);
		}

		public static string StringEntry504()
		{
			return StringTable.CachedStrings[504] ?? StringTable.DecodeAndCache(504, 15956, 5);
		}

		public static string StringEntry505()
		{
			// Length 60 makes this one of the longer entries. It carries the start from 15961 to
			// 16021.
			return StringTable.CachedStrings[505] ?? StringTable.DecodeAndCache(505, 15961, 60);
		}

		public static string StringEntry506()
		{
			return StringTable.CachedStrings[506] ?? StringTable.DecodeAndCache(506, 16021, 6);
		}

		public static string StringEntry507()
		{
			return StringTable.CachedStrings[507] ?? StringTable.DecodeAndCache(507, 16027, 2);
		}

		public static string StringEntry508()
		{
			// Entries 507 to 509 each have length 2, at 16027, 16029 and 16031, so entry 510
			// starts at 16033.
			return StringTable.CachedStrings[508] ?? StringTable.DecodeAndCache(508, 16029, 2);
		}

		public static string StringEntry509()
		{
			return StringTable.CachedStrings[509] ?? StringTable.DecodeAndCache(509, 16031, 2);
		}

		public static string StringEntry510()
		{
			// Entries 510 through 515 alternate short lengths 3, 4, 3, 4, 3 and 5, adding 22 to
			// reach 16055.
			return StringTable.CachedStrings[510] ?? StringTable.DecodeAndCache(510, 16033, 3);
		}

		public static string StringEntry511()
		{
			return StringTable.CachedStrings[511] ?? StringTable.DecodeAndCache(511, 16036, 4);
		}

		public static string StringEntry512()
		{
			return StringTable.CachedStrings[512] ?? StringTable.DecodeAndCache(512, 16040, 3);
		}

		public static string StringEntry513()
		{
			return StringTable.CachedStrings[513] ?? StringTable.DecodeAndCache(513, 16043, 4);
		}

		public static string StringEntry514()
		{
			return StringTable.CachedStrings[514] ?? StringTable.DecodeAndCache(514, 16047, 3);
		}

		public static string StringEntry515()
		{
			return StringTable.CachedStrings[515] ?? StringTable.DecodeAndCache(515, 16050, 5);
		}

		public static string StringEntry516()
		{
			return StringTable.CachedStrings[516] ?? StringTable.DecodeAndCache(516, 16055, 1);
		}

		public static string StringEntry517()
		{
			return StringTable.CachedStrings[517] ?? StringTable.DecodeAndCache(517, 16056, 6);
		}

		public static string StringEntry518()
		{
			// Length 14 moves the start from 16062 to 16076.
			return StringTable.CachedStrings[518] ?? StringTable.DecodeAndCache(518, 16062, 14);
		}

		public static string StringEntry519()
		{
			return StringTable.CachedStrings[519] ?? StringTable.DecodeAndCache(519, 16076, 3);
		}

		public static string StringEntry520()
		{
			return StringTable.CachedStrings[520] ?? StringTable.DecodeAndCache(520, 16079, 4);
		}

		public static string StringEntry521()
		{
			return StringTable.CachedStrings[521] ?? StringTable.DecodeAndCache(521, 16083, 12);
		}

		public static string StringEntry522()
		{
			return StringTable.CachedStrings[522] ?? StringTable.DecodeAndCache(522, 16095, 6);
		}

		public static string StringEntry523()
		{
			return StringTable.CachedStrings[523] ?? StringTable.DecodeAndCache(523, 16101, 7);
		}

		public static string StringEntry524()
		{
			// Length 1 here means entry 525 starts at 16109.
			return StringTable.CachedStrings[524] ?? StringTable.DecodeAndCache(524, 16108, 1);
		}

		public static string StringEntry525()
		{
			return StringTable.CachedStrings[525] ?? StringTable.DecodeAndCache(525, 16109, 5);
		}

		public static string StringEntry526()
		{
			return StringTable.CachedStrings[526] ?? StringTable.DecodeAndCache(526, 16114, 6);
		}

		public static string StringEntry527()
		{
			return StringTable.CachedStrings[527] ?? StringTable.DecodeAndCache(527, 16120, 2);
		}

		public static string StringEntry528()
		{
			// Entry 527 has length 2 and this one has 16, so entry 529 starts at 16120 + 18 =
			// 16138.
			return StringTable.CachedStrings[528] ?? StringTable.DecodeAndCache(528, 16122, 16);
		}

		public static string StringEntry529()
		{
			return StringTable.CachedStrings[529] ?? StringTable.DecodeAndCache(529, 16138, 4);
		}

		public static string StringEntry530()
		{
			return StringTable.CachedStrings[530] ?? StringTable.DecodeAndCache(530, 16142, 14);
		}

		public static string StringEntry531()
		{
			return StringTable.CachedStrings[531] ?? StringTable.DecodeAndCache(531, 16156, 4);
		}

		public static string StringEntry532()
		{
			return StringTable.CachedStrings[532] ?? StringTable.DecodeAndCache(532, 16160, 4);
		}

		public static string StringEntry533()
		{
			return StringTable.CachedStrings[533] ?? StringTable.DecodeAndCache(533, 16164, 7);
		}

		public static string StringEntry534()
		{
			return StringTable.CachedStrings[534] ?? StringTable.DecodeAndCache(534, 16171, 4);
		}

		public static string StringEntry535()
		{
			return StringTable.CachedStrings[535] ?? StringTable.DecodeAndCache(535, 16175, 7);
		}

		public static string StringEntry536()
		{
			// Entries 529 through 540 add lengths that total 70, taking the start from 16138 to
			// 16208.
			return StringTable.CachedStrings[536] ?? StringTable.DecodeAndCache(536, 16182, 4);
		}

		public static string StringEntry537()
		{
			return StringTable.CachedStrings[537] ?? StringTable.DecodeAndCache(537, 16186, 4);
		}

		public static string StringEntry538()
		{
			return StringTable.CachedStrings[538] ?? StringTable.DecodeAndCache(538, 16190, 5);
		}

		public static string StringEntry539()
		{
			return StringTable.CachedStrings[539] ?? StringTable.DecodeAndCache(539, 16195, 5);
		}

		public static string StringEntry540()
		{
			return StringTable.CachedStrings[540] ?? StringTable.DecodeAndCache(540, 16200, 8);
		}

		public static string StringEntry541()
		{
			// Length 33 moves the start from 16208 to 16241.
			return StringTable.CachedStrings[541] ?? StringTable.DecodeAndCache(541, 16208, 33);
		}

		public static string StringEntry542()
		{
			return StringTable.CachedStrings[542] ?? StringTable.DecodeAndCache(542, 16241, 10);
		}

		public static string StringEntry543()
		{
			return StringTable.CachedStrings[543] ?? StringTable.DecodeAndCache(543, 16251, 4);
		}

		public static string StringEntry544()
		{
			return StringTable.CachedStrings[544] ?? StringTable.DecodeAndCache(544, 16255, 5);
		}

		public static string StringEntry545()
		{
			// This opens a run of twelve entries, 545 through 556, each of length 2. Their starts
			// are 16260, 16262 and so on up to 16282, and 16260 + 12 × 2 = 16284 is where entry
			// 557 begins.
			return StringTable.CachedStrings[545] ?? StringTable.DecodeAndCache(545, 16260, 2);
		}

		public static string StringEntry546()
		{
			return StringTable.CachedStrings[546] ?? StringTable.DecodeAndCache(546, 16262, 2);
		}

		public static string StringEntry547()
		{
			return StringTable.CachedStrings[547] ?? StringTable.DecodeAndCache(547, 16264, 2);
		}

		public static string StringEntry548()
		{
			return StringTable.CachedStrings[548] ?? StringTable.DecodeAndCache(548, 16266, 2);
		}

		public static string StringEntry549()
		{
			return StringTable.CachedStrings[549] ?? StringTable.DecodeAndCache(549, 16268, 2);
		}

		public static string StringEntry550()
		{
			return StringTable.CachedStrings[550] ?? StringTable.DecodeAndCache(550, 16270, 2);
		}

		public static string StringEntry551()
		{
			return StringTable.CachedStrings[551] ?? StringTable.DecodeAndCache(551, 16272, 2);
		}

		public static string StringEntry552()
		{
			return StringTable.CachedStrings[552] ?? StringTable.DecodeAndCache(552, 16274, 2);
		}

		public static string StringEntry553()
		{
			return StringTable.CachedStrings[553] ?? StringTable.DecodeAndCache(553, 16276, 2);
		}

		public static string StringEntry554()
		{
			return StringTable.CachedStrings[554] ?? StringTable.DecodeAndCache(554, 16278, 2);
		}

		public static string StringEntry555()
		{
			return StringTable.CachedStrings[555] ?? StringTable.DecodeAndCache(555, 16280, 2);
		}

		public static string StringEntry556()
		{
			// This is the last entry of the length-2 run, covering 16282 and 16283.
			return StringTable.CachedStrings[556] ?? StringTable.DecodeAndCache(556, 16282, 2);
		}

		public static string StringEntry557()
		{
			return StringTable.CachedStrings[557] ?? StringTable.DecodeAndCache(557, 16284, 5);
		}

		public static string StringEntry558()
		{
			return StringTable.CachedStrings[558] ?? StringTable.DecodeAndCache(558, 16289, 5);
		}

		public static string StringEntry559()
		{
			return StringTable.CachedStrings[559] ?? StringTable.DecodeAndCache(559, 16294, 7);
		}

		public static string StringEntry560()
		{
			return StringTable.CachedStrings[560] ?? StringTable.DecodeAndCache(560, 16301, 7);
		}

		public static string StringEntry561()
		{
			return StringTable.CachedStrings[561] ?? StringTable.DecodeAndCache(561, 16308, 7);
		}

		public static string StringEntry562()
		{
			return StringTable.CachedStrings[562] ?? StringTable.DecodeAndCache(562, 16315, 4);
		}

		public static string StringEntry563()
		{
			return StringTable.CachedStrings[563] ?? StringTable.DecodeAndCache(563, 16319, 4);
		}

		public static string StringEntry564()
		{
			return StringTable.CachedStrings[564] ?? StringTable.DecodeAndCache(564, 16323, 4);
		}

		public static string StringEntry565()
		{
			// Entries 565 through 570 all have length 6. They run from 16327 to 16327 + 36 =
			// 16363.
			return StringTable.CachedStrings[565] ?? StringTable.DecodeAndCache(565, 16327, 6);
		}

		public static string StringEntry566()
		{
			return StringTable.CachedStrings[566] ?? StringTable.DecodeAndCache(566, 16333, 6);
		}

		public static string StringEntry567()
		{
			return StringTable.CachedStrings[567] ?? StringTable.DecodeAndCache(567, 16339, 6);
		}

		public static string StringEntry568()
		{
			return StringTable.CachedStrings[568] ?? StringTable.DecodeAndCache(568, 16345, 6);
		}

		public static string StringEntry569()
		{
			return StringTable.CachedStrings[569] ?? StringTable.DecodeAndCache(569, 16351, 6);
		}

		public static string StringEntry570()
		{
			return StringTable.CachedStrings[570] ?? StringTable.DecodeAndCache(570, 16357, 6);
		}

		public static string StringEntry571()
		{
			// Entries 571 through 574 all have length 12. The run spans 16363 to 16363 + 48 =
			// 16411.
			return StringTable.CachedStrings[571] ?? StringTable.DecodeAndCache(571, 16363, 12);
		}

		public static string StringEntry572()
		{
			return StringTable.CachedStrings[572] ?? StringTable.DecodeAndCache(572, 16375, 12);
		}

		public static string StringEntry573()
		{
			return StringTable.CachedStrings[573] ?? StringTable.DecodeAndCache(573, 16387, 12);
		}

		public static string StringEntry574()
		{
			return StringTable.CachedStrings[574] ?? StringTable.DecodeAndCache(574, 16399, 12);
		}

		public static string StringEntry575()
		{
			return StringTable.CachedStrings[575] ?? StringTable.DecodeAndCache(575, 16411, 10);
		}

		public static string StringEntry576()
		{
			return StringTable.CachedStrings[576] ?? StringTable.DecodeAndCache(576, 16421, 10);
		}

		public static string StringEntry577()
		{
			// Entries 575 and 576 each have length 10, ending at 16431. Entries 577 through 580
			// then each have length 9, ending at 16431 + 36 = 16467.
			return StringTable.CachedStrings[577] ?? StringTable.DecodeAndCache(577, 16431, 9);
		}

		public static string StringEntry578()
		{
			return StringTable.CachedStrings[578] ?? StringTable.DecodeAndCache(578, 16440, 9);
		}

		public static string StringEntry579()
		{
			return StringTable.CachedStrings[579] ?? StringTable.DecodeAndCache(579, 16449, 9);
		}

		public static string StringEntry580()
		{
			return StringTable.CachedStrings[580] ?? StringTable.DecodeAndCache(580, 16458, 9);
		}

		public static string StringEntry581()
		{
			return StringTable.CachedStrings[581] ?? StringTable.DecodeAndCache(581, 16467, 14);
		}

		public static string StringEntry582()
		{
			return StringTable.CachedStrings[582] ?? StringTable.DecodeAndCache(582, 16481, 14);
		}

		public static string StringEntry583()
		{
			return StringTable.CachedStrings[583] ?? StringTable.DecodeAndCache(583, 16495, 15);
		}

		public static string StringEntry584()
		{
			// Entries 584 through 587 all have length 17, covering 16510 to 16578. Entry 588 then
			// adds 18, reaching 16596.
			return StringTable.CachedStrings[584] ?? StringTable.DecodeAndCache(584, 16510, 17);
		}

		public static string StringEntry585()
		{
			return StringTable.CachedStrings[585] ?? StringTable.DecodeAndCache(585, 16527, 17);
		}

		public static string StringEntry586()
		{
			return StringTable.CachedStrings[586] ?? StringTable.DecodeAndCache(586, 16544, 17);
		}

		public static string StringEntry587()
		{
			return StringTable.CachedStrings[587] ?? StringTable.DecodeAndCache(587, 16561, 17);
		}

		public static string StringEntry588()
		{
			return StringTable.CachedStrings[588] ?? StringTable.DecodeAndCache(588, 16578, 18);
		}

		public static string StringEntry589()
		{
			return StringTable.CachedStrings[589] ?? StringTable.DecodeAndCache(589, 16596, 11);
		}

		public static string StringEntry590()
		{
			return StringTable.CachedStrings[590] ?? StringTable.DecodeAndCache(590, 16607, 11);
		}

		public static string StringEntry591()
		{
			return StringTable.CachedStrings[591] ?? StringTable.DecodeAndCache(591, 16618, 13);
		}

		public static string StringEntry592()
		{
			// Entry 591 ends at 16631 (16618 + 13). This entry adds 3, and entry 593 adds 19,
			// reaching 16653.
			return StringTable.CachedStrings[592] ?? StringTable.DecodeAndCache(592, 16631, 3);
		}

		public static string StringEntry593()
		{
			return StringTable.CachedStrings[593] ?? StringTable.DecodeAndCache(593, 16634, 19);
		}

		public static string StringEntry594()
		{
			return StringTable.CachedStrings[594] ?? StringTable.DecodeAndCache(594, 16653, 8);
		}

		public static string StringEntry595()
		{
			return StringTable.CachedStrings[595] ?? StringTable.DecodeAndCache(595, 16661, 7);
		}

		public static string StringEntry596()
		{
			return StringTable.CachedStrings[596] ?? StringTable.DecodeAndCache(596, 16668, 11);
		}

		public static string StringEntry597()
		{
			return StringTable.CachedStrings[597] ?? StringTable.DecodeAndCache(597, 16679, 2);
		}

		public static string StringEntry598()
		{
			// Entry 597 has length 2 at 16679 and this one has length 1 at 16681, so entry 599
			// starts at 16682.
			return StringTable.CachedStrings[598] ?? StringTable.DecodeAndCache(598, 16681, 1);
		}

		public static string StringEntry599()
		{
			return StringTable.CachedStrings[599] ?? StringTable.DecodeAndCache(599, 16682, 3);
		}

		public static string StringEntry600()
		{
			return StringTable.CachedStrings[600] ?? StringTable.DecodeAndCache(600, 16685, 8);
		}

		public static string StringEntry601()
		{
			return StringTable.CachedStrings[601] ?? StringTable.DecodeAndCache(601, 16693, 4);
		}

		public static string StringEntry602()
		{
			return StringTable.CachedStrings[602] ?? StringTable.DecodeAndCache(602, 16697, 4);
		}

		public static string StringEntry603()
		{
			return StringTable.CachedStrings[603] ?? StringTable.DecodeAndCache(603, 16701, 5);
		}

		public static string StringEntry604()
		{
			return StringTable.CachedStrings[604] ?? StringTable.DecodeAndCache(604, 16706, 6);
		}

		public static string StringEntry605()
		{
			return StringTable.CachedStrings[605] ?? StringTable.DecodeAndCache(605, 16712, 6);
		}

		public static string StringEntry606()
		{
			return StringTable.CachedStrings[606] ?? StringTable.DecodeAndCache(606, 16718, 5);
		}

		public static string StringEntry607()
		{
			return StringTable.CachedStrings[607] ?? StringTable.DecodeAndCache(607, 16723, 7);
		}

		public static string StringEntry608()
		{
			return StringTable.CachedStrings[608] ?? StringTable.DecodeAndCache(608, 16730, 7);
		}

		public static string StringEntry609()
		{
			return StringTable.CachedStrings[609] ?? StringTable.DecodeAndCache(609, 16737, 3);
		}

		public static string StringEntry610()
		{
			return StringTable.CachedStrings[610] ?? StringTable.DecodeAndCache(610, 16740, 7);
		}

		public static string StringEntry611()
		{
			return StringTable.CachedStrings[611] ?? StringTable.DecodeAndCache(611, 16747, 6);
		}

		public static string StringEntry612()
		{
			// Length 19 ends this entry at 16772, where the largest entry in this range begins.
			return StringTable.CachedStrings[612] ?? StringTable.DecodeAndCache(612, 16753, 19);
		}

		public static string StringEntry613()
		{
			// Length 132 is the largest in this range, so this entry alone advances the start from
			// 16772 to 16904.
			return StringTable.CachedStrings[613] ?? StringTable.DecodeAndCache(613, 16772, 132);
		}

		public static string StringEntry614()
		{
			return StringTable.CachedStrings[614] ?? StringTable.DecodeAndCache(614, 16904, 18);
		}

		public static string StringEntry615()
		{
			return StringTable.CachedStrings[615] ?? StringTable.DecodeAndCache(615, 16922, 11);
		}

		public static string StringEntry616()
		{
			return StringTable.CachedStrings[616] ?? StringTable.DecodeAndCache(616, 16933, 5);
		}

		public static string StringEntry617()
		{
			return StringTable.CachedStrings[617] ?? StringTable.DecodeAndCache(617, 16938, 6);
		}

		public static string StringEntry618()
		{
			// Length 1 at 16944 places entry 619 at 16945.
			return StringTable.CachedStrings[618] ?? StringTable.DecodeAndCache(618, 16944, 1);
		}

		public static string StringEntry619()
		{
			return StringTable.CachedStrings[619] ?? StringTable.DecodeAndCache(619, 16945, 4);
		}

		public static string StringEntry620()
		{
			return StringTable.CachedStrings[620] ?? StringTable.DecodeAndCache(620, 16949, 3);
		}

		public static string StringEntry621()
		{
			return StringTable.CachedStrings[621] ?? StringTable.DecodeAndCache(621, 16952, 8);
		}

		public static string StringEntry622()
		{
			return StringTable.CachedStrings[622] ?? StringTable.DecodeAndCache(622, 16960, 5);
		}

		public static string StringEntry623()
		{
			return StringTable.CachedStrings[623] ?? StringTable.DecodeAndCache(623, 16965, 5);
		}

		public static string StringEntry624()
		{
			return StringTable.CachedStrings[624] ?? StringTable.DecodeAndCache(624, 16970, 4);
		}

		public static string StringEntry625()
		{
			return StringTable.CachedStrings[625] ?? StringTable.DecodeAndCache(625, 16974, 3);
		}

		public static string StringEntry626()
		{
			return StringTable.CachedStrings[626] ?? StringTable.DecodeAndCache(626, 16977, 6);
		}

		public static string StringEntry627()
		{
			return StringTable.CachedStrings[627] ?? StringTable.DecodeAndCache(627, 16983, 7);
		}

		public static string StringEntry628()
		{
			return StringTable.CachedStrings[628] ?? StringTable.DecodeAndCache(628, 16990, 8);
		}

		public static string StringEntry629()
		{
			return StringTable.CachedStrings[629] ?? StringTable.DecodeAndCache(629, 16998, 7);
		}

		public static string StringEntry630()
		{
			return StringTable.CachedStrings[630] ?? StringTable.DecodeAndCache(630, 17005, 4);
		}

		public static string StringEntry631()
		{
			return StringTable.CachedStrings[631] ?? StringTable.DecodeAndCache(631, 17009, 4);
		}

		public static string StringEntry632()
		{
			// Entries 630 to 632 each have length 4, at 17005, 17009 and 17013. Entries 633 and
			// 634 then each have length 14, ending at 17045.
			return StringTable.CachedStrings[632] ?? StringTable.DecodeAndCache(632, 17013, 4);
		}

		public static string StringEntry633()
		{
			return StringTable.CachedStrings[633] ?? StringTable.DecodeAndCache(633, 17017, 14);
		}

		public static string StringEntry634()
		{
			return StringTable.CachedStrings[634] ?? StringTable.DecodeAndCache(634, 17031, 14);
		}

		public static string StringEntry635()
		{
			return StringTable.CachedStrings[635] ?? StringTable.DecodeAndCache(635, 17045, 4);
		}

		public static string StringEntry636()
		{
			// Single-unit entries cluster here. Entries 636, 638, 640, 641 and 643 each have
			// length 1, at 17049, 17058, 17071, 17072 and 17081.
			return StringTable.CachedStrings[636] ?? StringTable.DecodeAndCache(636, 17049, 1);
		}

		public static string StringEntry637()
		{
			return StringTable.CachedStrings[637] ?? StringTable.DecodeAndCache(637, 17050, 8);
		}

		public static string StringEntry638()
		{
			return StringTable.CachedStrings[638] ?? StringTable.DecodeAndCache(638, 17058, 1);
		}

		public static string StringEntry639()
		{
			return StringTable.CachedStrings[639] ?? StringTable.DecodeAndCache(639, 17059, 12);
		}

		public static string StringEntry640()
		{
			return StringTable.CachedStrings[640] ?? StringTable.DecodeAndCache(640, 17071, 1);
		}

		public static string StringEntry641()
		{
			return StringTable.CachedStrings[641] ?? StringTable.DecodeAndCache(641, 17072, 1);
		}

		public static string StringEntry642()
		{
			return StringTable.CachedStrings[642] ?? StringTable.DecodeAndCache(642, 17073, 8);
		}

		public static string StringEntry643()
		{
			return StringTable.CachedStrings[643] ?? StringTable.DecodeAndCache(643, 17081, 1);
		}

		public static string StringEntry644()
		{
			// Length 9 ends this entry at 17091, the start of a run of five length-5 entries, 645
			// through 649, which end at 17116.
			return StringTable.CachedStrings[644] ?? StringTable.DecodeAndCache(644, 17082, 9);
		}

		public static string StringEntry645()
		{
			return StringTable.CachedStrings[645] ?? StringTable.DecodeAndCache(645, 17091, 5);
		}

		public static string StringEntry646()
		{
			return StringTable.CachedStrings[646] ?? StringTable.DecodeAndCache(646, 17096, 5);
		}

		public static string StringEntry647()
		{
			return StringTable.CachedStrings[647] ?? StringTable.DecodeAndCache(647, 17101, 5);
		}

		public static string StringEntry648()
		{
			return StringTable.CachedStrings[648] ?? StringTable.DecodeAndCache(648, 17106, 5);
		}

		public static string StringEntry649()
		{
			return StringTable.CachedStrings[649] ?? StringTable.DecodeAndCache(649, 17111, 5);
		}

		public static string StringEntry650()
		{
			return StringTable.CachedStrings[650] ?? StringTable.DecodeAndCache(650, 17116, 6);
		}

		public static string StringEntry651()
		{
			// Entries 651 through 658 are all long, with lengths 28, 50, 30, 26, 29, 29, 38 and
			// 48. Together they add 278, taking the start from 17122 to 17400.
			return StringTable.CachedStrings[651] ?? StringTable.DecodeAndCache(651, 17122, 28);
		}

		public static string StringEntry652()
		{
			return StringTable.CachedStrings[652] ?? StringTable.DecodeAndCache(652, 17150, 50);
		}

		public static string StringEntry653()
		{
			return StringTable.CachedStrings[653] ?? StringTable.DecodeAndCache(653, 17200, 30);
		}

		public static string StringEntry654()
		{
			return StringTable.CachedStrings[654] ?? StringTable.DecodeAndCache(654, 17230, 26);
		}

		public static string StringEntry655()
		{
			return StringTable.CachedStrings[655] ?? StringTable.DecodeAndCache(655, 17256, 29);
		}

		public static string StringEntry656()
		{
			return StringTable.CachedStrings[656] ?? StringTable.DecodeAndCache(656, 17285, 29);
		}

		public static string StringEntry657()
		{
			return StringTable.CachedStrings[657] ?? StringTable.DecodeAndCache(657, 17314, 38);
		}

		public static string StringEntry658()
		{
			return StringTable.CachedStrings[658] ?? StringTable.DecodeAndCache(658, 17352, 48);
		}

		public static string StringEntry659()
		{
			return StringTable.CachedStrings[659] ?? StringTable.DecodeAndCache(659, 17400, 7);
		}

		public static string StringEntry660()
		{
			// Length 81 moves the start from 17407 to 17488.
			return StringTable.CachedStrings[660] ?? StringTable.DecodeAndCache(660, 17407, 81);
		}

		public static string StringEntry661()
		{
			return StringTable.CachedStrings[661] ?? StringTable.DecodeAndCache(661, 17488, 3);
		}

		public static string StringEntry662()
		{
			return StringTable.CachedStrings[662] ?? StringTable.DecodeAndCache(662, 17491, 4);
		}

		public static string StringEntry663()
		{
			return StringTable.CachedStrings[663] ?? StringTable.DecodeAndCache(663, 17495, 15);
		}

		public static string StringEntry664()
		{
			return StringTable.CachedStrings[664] ?? StringTable.DecodeAndCache(664, 17510, 4);
		}

		public static string StringEntry665()
		{
			return StringTable.CachedStrings[665] ?? StringTable.DecodeAndCache(665, 17514, 5);
		}

		public static string StringEntry666()
		{
			return StringTable.CachedStrings[666] ?? StringTable.DecodeAndCache(666, 17519, 6);
		}

		public static string StringEntry667()
		{
			return StringTable.CachedStrings[667] ?? StringTable.DecodeAndCache(667, 17525, 16);
		}

		public static string StringEntry668()
		{
			return StringTable.CachedStrings[668] ?? StringTable.DecodeAndCache(668, 17541, 10);
		}

		public static string StringEntry669()
		{
			return StringTable.CachedStrings[669] ?? StringTable.DecodeAndCache(669, 17551, 4);
		}

		public static string StringEntry670()
		{
			return StringTable.CachedStrings[670] ?? StringTable.DecodeAndCache(670, 17555, 3);
		}

		public static string StringEntry671()
		{
			return StringTable.CachedStrings[671] ?? StringTable.DecodeAndCache(671, 17558, 9);
		}

		public static string StringEntry672()
		{
			return StringTable.CachedStrings[672] ?? StringTable.DecodeAndCache(672, 17567, 7);
		}

		public static string StringEntry673()
		{
			// Entries 672 to 674 each have length 7, at 17567, 17574 and 17581, so entry 675
			// starts at 17588.
			return StringTable.CachedStrings[673] ?? StringTable.DecodeAndCache(673, 17574, 7);
		}

		public static string StringEntry674()
		{
			return StringTable.CachedStrings[674] ?? StringTable.DecodeAndCache(674, 17581, 7);
		}

		public static string StringEntry675()
		{
			return StringTable.CachedStrings[675] ?? StringTable.DecodeAndCache(675, 17588, 37);
		}

		public static string StringEntry676()
		{
			return StringTable.CachedStrings[676] ?? StringTable.DecodeAndCache(676, 17625, 36);
		}

		public static string StringEntry677()
		{
			// Length 75 carries the start from 17661 to 17736.
			return StringTable.CachedStrings[677] ?? StringTable.DecodeAndCache(677, 17661, 75);
		}

		public static string StringEntry678()
		{
			return StringTable.CachedStrings[678] ?? StringTable.DecodeAndCache(678, 17736, 20);
		}

		public static string StringEntry679()
		{
			// Length 94 is the third-largest in this range. It moves the start from 17756 to
			// 17850.
			return StringTable.CachedStrings[679] ?? StringTable.DecodeAndCache(679, 17756, 94);
		}

		public static string StringEntry680()
		{
			return StringTable.CachedStrings[680] ?? StringTable.DecodeAndCache(680, 17850, 37);
		}

		public static string StringEntry681()
		{
			return StringTable.CachedStrings[681] ?? StringTable.DecodeAndCache(681, 17887, 49);
		}

		public static string StringEntry682()
		{
			return StringTable.CachedStrings[682] ?? StringTable.DecodeAndCache(682, 17936, 4);
		}

		public static string StringEntry683()
		{
			return StringTable.CachedStrings[683] ?? StringTable.DecodeAndCache(683, 17940, 7);
		}

		public static string StringEntry684()
		{
			return StringTable.CachedStrings[684] ?? StringTable.DecodeAndCache(684, 17947, 4);
		}

		public static string StringEntry685()
		{
			return StringTable.CachedStrings[685] ?? StringTable.DecodeAndCache(685, 17951, 7);
		}

		public static string StringEntry686()
		{
			return StringTable.CachedStrings[686] ?? StringTable.DecodeAndCache(686, 17958, 5);
		}

		public static string StringEntry687()
		{
			return StringTable.CachedStrings[687] ?? StringTable.DecodeAndCache(687, 17963, 11);
		}

		public static string StringEntry688()
		{
			// Entry 687 adds 11 and this entry adds 15, taking 17963 to 17974 and then 17989.
			return StringTable.CachedStrings[688] ?? StringTable.DecodeAndCache(688, 17974, 15);
		}

		public static string StringEntry689()
		{
			return StringTable.CachedStrings[689] ?? StringTable.DecodeAndCache(689, 17989, 7);
		}

		public static string StringEntry690()
		{
			return StringTable.CachedStrings[690] ?? StringTable.DecodeAndCache(690, 17996, 10);
		}

		public static string StringEntry691()
		{
			return StringTable.CachedStrings[691] ?? StringTable.DecodeAndCache(691, 18006, 8);
		}

		public static string StringEntry692()
		{
			return StringTable.CachedStrings[692] ?? StringTable.DecodeAndCache(692, 18014, 4);
		}

		public static string StringEntry693()
		{
			return StringTable.CachedStrings[693] ?? StringTable.DecodeAndCache(693, 18018, 3);
		}

		public static string StringEntry694()
		{
			return StringTable.CachedStrings[694] ?? StringTable.DecodeAndCache(694, 18021, 5);
		}

		public static string StringEntry695()
		{
			return StringTable.CachedStrings[695] ?? StringTable.DecodeAndCache(695, 18026, 7);
		}

		public static string StringEntry696()
		{
			return StringTable.CachedStrings[696] ?? StringTable.DecodeAndCache(696, 18033, 6);
		}

		public static string StringEntry697()
		{
			return StringTable.CachedStrings[697] ?? StringTable.DecodeAndCache(697, 18039, 3);
		}

		public static string StringEntry698()
		{
			return StringTable.CachedStrings[698] ?? StringTable.DecodeAndCache(698, 18042, 3);
		}

		public static string StringEntry699()
		{
			// Entries 697 and 698 each have length 3, and this entry has length 2, so entry 700
			// starts at 18039 + 8 = 18047.
			return StringTable.CachedStrings[699] ?? StringTable.DecodeAndCache(699, 18045, 2);
		}

		public static string StringEntry700()
		{
			return StringTable.CachedStrings[700] ?? StringTable.DecodeAndCache(700, 18047, 6);
		}

		public static string StringEntry701()
		{
			return StringTable.CachedStrings[701] ?? StringTable.DecodeAndCache(701, 18053, 5);
		}

		public static string StringEntry702()
		{
			return StringTable.CachedStrings[702] ?? StringTable.DecodeAndCache(702, 18058, 3);
		}

		public static string StringEntry703()
		{
			return StringTable.CachedStrings[703] ?? StringTable.DecodeAndCache(703, 18061, 11);
		}

		public static string StringEntry704()
		{
			return StringTable.CachedStrings[704] ?? StringTable.DecodeAndCache(704, 18072, 3);
		}

		public static string StringEntry705()
		{
			return StringTable.CachedStrings[705] ?? StringTable.DecodeAndCache(705, 18075, 5);
		}

		public static string StringEntry706()
		{
			return StringTable.CachedStrings[706] ?? StringTable.DecodeAndCache(706, 18080, 6);
		}

		public static string StringEntry707()
		{
			return StringTable.CachedStrings[707] ?? StringTable.DecodeAndCache(707, 18086, 7);
		}

		public static string StringEntry708()
		{
			return StringTable.CachedStrings[708] ?? StringTable.DecodeAndCache(708, 18093, 5);
		}

		public static string StringEntry709()
		{
			return StringTable.CachedStrings[709] ?? StringTable.DecodeAndCache(709, 18098, 5);
		}

		public static string StringEntry710()
		{
			return StringTable.CachedStrings[710] ?? StringTable.DecodeAndCache(710, 18103, 7);
		}

		public static string StringEntry711()
		{
			return StringTable.CachedStrings[711] ?? StringTable.DecodeAndCache(711, 18110, 3);
		}

		public static string StringEntry712()
		{
			return StringTable.CachedStrings[712] ?? StringTable.DecodeAndCache(712, 18113, 5);
		}

		public static string StringEntry713()
		{
			return StringTable.CachedStrings[713] ?? StringTable.DecodeAndCache(713, 18118, 3);
		}

		public static string StringEntry714()
		{
			return StringTable.CachedStrings[714] ?? StringTable.DecodeAndCache(714, 18121, 3);
		}

		public static string StringEntry715()
		{
			return StringTable.CachedStrings[715] ?? StringTable.DecodeAndCache(715, 18124, 4);
		}

		public static string StringEntry716()
		{
			return StringTable.CachedStrings[716] ?? StringTable.DecodeAndCache(716, 18128, 2);
		}

		public static string StringEntry717()
		{
			return StringTable.CachedStrings[717] ?? StringTable.DecodeAndCache(717, 18130, 5);
		}

		public static string StringEntry718()
		{
			// Entries 718 through 724 all have length 3. They run from 18135 to 18135 + 21 =
			// 18156.
			return StringTable.CachedStrings[718] ?? StringTable.DecodeAndCache(718, 18135, 3);
		}

		public static string StringEntry719()
		{
			return StringTable.CachedStrings[719] ?? StringTable.DecodeAndCache(719, 18138, 3);
		}

		public static string StringEntry720()
		{
			return StringTable.CachedStrings[720] ?? StringTable.DecodeAndCache(720, 18141, 3);
		}

		public static string StringEntry721()
		{
			return StringTable.CachedStrings[721] ?? StringTable.DecodeAndCache(721, 18144, 3);
		}

		public static string StringEntry722()
		{
			return StringTable.CachedStrings[722] ?? StringTable.DecodeAndCache(722, 18147, 3);
		}

		public static string StringEntry723()
		{
			return StringTable.CachedStrings[723] ?? StringTable.DecodeAndCache(723, 18150, 3);
		}

		public static string StringEntry724()
		{
			// This is the last length-3 entry of that run, covering 18153 to 18156, where entry
			// 725 begins.
			return StringTable.CachedStrings[724] ?? StringTable.DecodeAndCache(724, 18153, 3);
		}

		public static string StringEntry725()
		{
			return StringTable.CachedStrings[725] ?? StringTable.DecodeAndCache(725, 18156, 5);
		}

		public static string StringEntry726()
		{
			return StringTable.CachedStrings[726] ?? StringTable.DecodeAndCache(726, 18161, 5);
		}

		public static string StringEntry727()
		{
			return StringTable.CachedStrings[727] ?? StringTable.DecodeAndCache(727, 18166, 6);
		}

		public static string StringEntry728()
		{
			return StringTable.CachedStrings[728] ?? StringTable.DecodeAndCache(728, 18172, 4);
		}

		public static string StringEntry729()
		{
			// Length 25 moves the start from 18176 to 18201.
			return StringTable.CachedStrings[729] ?? StringTable.DecodeAndCache(729, 18176, 25);
		}

		public static string StringEntry730()
		{
			return StringTable.CachedStrings[730] ?? StringTable.DecodeAndCache(730, 18201, 16);
		}

		public static string StringEntry731()
		{
			// Length 59 takes the start from 18217 to 18276.
			return StringTable.CachedStrings[731] ?? StringTable.DecodeAndCache(731, 18217, 59);
		}

		public static string StringEntry732()
		{
			return StringTable.CachedStrings[732] ?? StringTable.DecodeAndCache(732, 18276, 34);
		}

		public static string StringEntry733()
		{
			return StringTable.CachedStrings[733] ?? StringTable.DecodeAndCache(733, 18310, 25);
		}

		public static string StringEntry734()
		{
			// Length 68 moves the start from 18335 to 18403.
			return StringTable.CachedStrings[734] ?? StringTable.DecodeAndCache(734, 18335, 68);
		}

		public static string StringEntry735()
		{
			return StringTable.CachedStrings[735] ?? StringTable.DecodeAndCache(735, 18403, 15);
		}

		public static string StringEntry736()
		{
			return StringTable.CachedStrings[736] ?? StringTable.DecodeAndCache(736, 18418, 24);
		}

		public static string StringEntry737()
		{
			return StringTable.CachedStrings[737] ?? StringTable.DecodeAndCache(737, 18442, 25);
		}

		public static string StringEntry738()
		{
			// Length 119 is the second-largest in this range, advancing the start from 18467 to
			// 18586.
			return StringTable.CachedStrings[738] ?? StringTable.DecodeAndCache(738, 18467, 119);
		}

		/// <summary>
		/// This is the highest index in this range, so CachedStrings must accept index 739. Two
		/// callers that both find a slot null at the same moment can each make the DecodeAndCache
		/// call, because the ?? check and the call are not one atomic step.
		/// </summary>
		public static string StringEntry739()
		{
			// Length 16 ends the span at 18586 + 16 = 18602. Subtracting the opening start gives
			// 18602 − 13589 = 5013, the sum of all 369 lengths in this range.
			return StringTable.CachedStrings[739] ?? StringTable.DecodeAndCache(739, 18586, 16);
		}
	}
}
