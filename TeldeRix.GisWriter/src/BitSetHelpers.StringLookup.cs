/*
 * Rebuilds strings on demand from one packed char table and caches each one in a fixed array of
 * slots, so it decodes a string only once. The static constructor must run first: it fills the
 * table, derives a rolling key from the public key token of the executing assembly, and allocates
 * 60 cache slots. Each record in the table starts with a mask char, a masked length header and a
 * masked slot number. The text follows in reverse order, with each char XORed with the mask and
 * with one key char. The remaining methods gate single library calls behind the XOR key check used
 * across BitSetHelpers.
 */
#region Using directives

using System;
using System.IO;
using System.Reflection;
using System.Text;

#endregion

public static partial class BitSetHelpers
{
	/// <summary>
	/// Simple access to strings, by using cached copy
	/// </summary>
	public static class StringLookup
	{
		#region Fields
		/// <summary>
		/// Per-byte key derived from the assembly's public key token. Its length sets the modulus
		/// that cycles key chars in the decode loop.
		/// </summary>
		private static readonly char[] KeyChars;
		/// <summary>
		/// Encoded records packed back to back. ResolveCachedString reads a record starting at the
		/// offset it computes from its arguments.
		/// </summary>
		private static readonly char[] Data;
		/// <summary>
		/// One entry per slot number stored in a record. A non-null entry is returned as is, with
		/// no decoding.
		/// </summary>
		private static readonly string[] Cache;
		#endregion

		/// <summary>
		/// The record offset is index XOR key XOR a fixed constant. Data[start] is the mask,
		/// Data[start + 1] is the masked header, and Data[start] XOR Data[start + 2] is the cache
		/// slot. A slot beyond 59 or an offset outside Data throws IndexOutOfRangeException.
		/// </summary>
		internal static string ResolveCachedString (int index, int key, Type owner) {
			int start = key ^ 510638105 ^ index;
			int slot = Data [start + 2] ^ Data [start];
			string result = Cache [slot];
			if (result != null)
				return result;
			StringBuilder builder = new StringBuilder ();
			int position = start;
			char mask = Data [position];
			// The header is unmasked with the same char that starts the record.
			int header = Data [position + 1] ^ mask;
			// Skips the mask, header and slot chars, so position points at the first payload char,
			// or at the extra length char when bit 32 is set.
			position += 3;
			// Bits 0 to 4 of the header are kept and bits 6 to 15 move down one place; bit 5 is a
			// flag. Example: header 0x45 (69) gives 5 | (64 >> 1) = 37, and with bit 5 clear the
			// length is 37.
			int length = (header & 31) | ((header & 65472) >> 1);
			// With bit 5 set, the length read so far becomes the high part. It is shifted left 15
			// and ORed with the next unmasked char, which also moves position past that char.
			if ((header & 32) != 0)
				length = (length << 15) | (Data [position++] ^ mask);
			// A key length of 0, which an empty token gives, makes the modulo below throw
			// DivideByZeroException. Decoding therefore needs a signed assembly.
			int keyLength = KeyChars.Length;
			// The payload is read backwards: k = 1 takes the last char of the record and appends
			// it first. Each char is XORed with the mask and with the key char at (k + position +
			// 17) mod keyLength.
			for (int k = 1; k <= length; k++)
				builder.Append ((char) (mask ^ Data [position + length - k] ^ KeyChars [(k + position + 17) % keyLength]));
			result = builder.ToString ();
			// The result is stored under the slot from the record, so every later call that
			// reaches this slot returns this string.
			Cache [slot] = result;
			return result;
		}
		/// <summary>
		/// Flushes only when the keys XOR to 32; otherwise it does nothing.
		/// </summary>
		internal static void FlushWriter <T0> (T0 writer, int key1, int key2) where T0: StreamWriter {
			if ((key2 ^ key1) - 32 == 0)
				writer.Flush ();
		}
		/// <summary>
		/// Returns null unless the keys XOR to 102.
		/// </summary>
		internal static Encoding GetUtf8Encoding (short key1, short key2) {
			if ((key1 ^ key2) - 102 != 0)
				return null;
			return Encoding.UTF8;
		}
		/// <summary>
		/// A failed key check returns true, not false, so callers can't tell it apart from a real
		/// reference match.
		/// </summary>
		internal static bool IsSameObject <T0, T1> (T0 a, T1 b, int key1, int key2) {
			if ((key1 ^ key2) - 32 != 0)
				return true;
			return object.ReferenceEquals (a, b);
		}

		/// <summary>
		/// A failed key check returns key1 instead of a byte count.
		/// </summary>
		internal static int ReadFromStream <T0> (T0 stream, byte[] buffer, int offset, int count, int key1, int key2) where T0 : MemoryStream {
			if ((key2 ^ key1) - 32 != 0)
				return key1;
			return stream.Read (buffer, offset, count);
		}
		/// <summary>
		/// Returns null on a failed key check. Otherwise it creates an array of the given element
		/// type and length.
		/// </summary>
		internal static Array CreateArrayOf <T0> (T0 type, int length, short key1, short key2) where T0 : Type {
			if ((key1 ^ key2) - 28 != 0)
				return null;
			return System.Array.CreateInstance (type, length);
		}

		/// <summary>
		/// Returns the Type's FullName, or null when the keys don't XOR to 38.
		/// </summary>
		internal static string GetFullTypeName <T0> (T0 type, short key1, short key2) where T0 : Type {
			if ((key1 ^ key2) - 38 != 0)
				return null;
			return type.FullName;
		}

		/// <summary>
		/// Concatenates the array's elements in order when the keys XOR to 36, and otherwise
		/// returns null.
		/// </summary>
		internal static string ConcatObjectArray (object[] values, int key1, int key2) {
			if ((key2 ^ key1) - 36 != 0)
				return null;
			return String.Concat (values);
		}

		/// <summary>
		/// Runs before the first call to any member of StringLookup, so the table, key and cache
		/// exist before ResolveCachedString reads them.
		/// </summary>
		static StringLookup () {
			Data = new char[]{'壘', '壙', '壘', '婖', '癕', '癅', '癔', '禾', '簞', '榫', '瓷', '疷', '惲', '琁', '捽', '禕', '簅', '榑', '瓡', '疉', '惲', '琍', '捷', '\uE6F6', '\uE6F4', '\uE6F4', '\uE446', '\uE571', '\uF3D5', '\uF3D4', '\uF3D6', '\uE6B3', '\uEF41', '\uEF43', '\uEF45', '\uF0B7', '\uEDD4', 'ꘪ', '\uA62E', '\uA62F', '꒔', 'ꗴ', '낗', 'ꑒ', '뫞', '뫛', '뫘', '롻', '뤆', '걡', '뢆', '꿜', '缯', '缺', '缨', '綗', '糽', '榕', '絭', '樒', '烕', '番', '惖', '綐', '糾', '榈', '絻', '樇', '烯', '畿', '惫', '綛', '糳', '榈', '絷', '樍', 'ᚡ', 'ᚣ', 'ᚩ', 'ᓽ', '΅', '飞', '飉', '飗', '鬗', '蹣', '骚', '跾', '霢', '銲', '蜡', '驤', '鬆', '蹤', '骉', '跎', '霵', '銈', '蜢', '驗', '鬀', '蹒', '骍', '跰', '霵', '銄', '蜨', '뇝', '뇘', '뇗', '눓', 'ꝫ', '뎀', 'ꓻ', '븯', '薤', '薠', '薯', '錓', '蟴', '邙', '詜', '\uED7F', '\uED74', '\uED73', '\uF805', '\uE2D5', '\uE774', '\uF2A1', '\uEFEE', '\uEE83', 'ﯼ', '\uEF0B', '\uF874', '\uE2AF', '\uE70F', '崼', '崷', '崱', '圶', '䊑', '忒', '廄', '䮨', '彌', '䠣', '勦', '坋', '䋨', '復', '\uE414', '\uE401', '\uE41A', '\uEE4F', 'ﯻ', '\uE6A6', '\uE7C0', '\uF2B0', '\uE67A', '\uF135', '\uEBEE', '\uEE57', '﯐', '\uE6B6', '\uE7CC', '\uF2A0', '\uE67A', '\uF138', '\uEBD4', '\uEE45', 'ﯮ', '\uE6B6', '\uE7C0', '\uF2AA', '蟳', '蟾', '蟼', '跱', '頦', '蕬', '萚', '酡', '薎', '鋯', '蠻', '趏', '頬', '蕫', '萇', '酷', '밢', '밫', '밲', 'ꫂ', '빌', '\uA954', '뎈', '똩', 'ꎁ', '뺻', '뿌', 'ꪸ', '⸾', '⸦', 'ⸯ', '㇗', 'ⲇ', 'ⷯ', '㢂', 'ⱬ', '㬖', '⇇', '\u2452', '㇑', 'Ⲑ', 'ⷦ', '㢙', 'ⱐ', '㬅', '⇄', '⑪', 'ㇺ', 'ⲋ', 'ⷜ', '㢏', 'Ɱ', '㬅', '⇈', '①', '\uAAD7', 'ꫜ', '\uAAC5', '\uA95A', '밲', '\uA8DE', '뿽', 'ꔯ', 'ꂅ', '딜', 'ꡤ', 'ꤎ', '뱫', 'ꢥ', '㢴', '㢦', '㢧', '\u2D9E', '㝘', '㋢', '❁', '㨋', '㭡', '⸤', '㫵', 'ⶖ', '㝂', '㋔', '❜', '㨕', '㭦', '⸃', '㫫', 'ⶒ', '㝼', 'ᒪ', 'ᒲ', 'ᒾ', 'ᝣ', 'ȗ', 'ᛮ', 'Ɗ', '᭖', 'Ệ', '\u0B49', 'ᘙ', 'ᝣ', 'ȋ', '\u16FE', 'Ɠ', '᭪', 'ử', '\u0B54', 'ᘛ', 'ᝈ', 'Ț', 'ᛄ', 'Ƈ', '᭔', 'ử', '\u0B58', 'ᘑ', '珻', '珶', '珮', '瀥', '敁', '熨', '曕', '簖', '禉', '氓', '煚', '瀩', '敌', '熤', '曝', '簳', '씷', '씳', '씡', '폆', '읫', '퀛', '쪊', 'ꙭ', 'ꙩ', 'ꙺ', 'ꑾ', '덆', 'ꦋ', '걼', '\uA7EC', 'ꟸ', 'ꟴ', '닆', 'ꠁ', '궪', '렃', 'ꕛ', 'ꐴ', '녙', 'ꖂ', '닇', 'ꠒ', '궺', '렅', 'ꕥ', 'ꐲ', '녠', 'ꖿ', '닂', 'ꠇ', '궶', '렚', '倐', '倔', '倉', '忋', '婢', '俙', '劁', '\uEDF8', '\uEDF3', '\uEDE2', '\uF226', '\uEF65', '\uEE17', 'ﭪ', '\uEF85', '\uF8F4', '\uE238', '\uE780', '\uF22D', '\uEF67', '\uEE09', '䓗', '䓞', '䓌', '䚒', '凾', '䭨', '亝', '嬩', '䙷', '䜘', '剱', '䚕', '筛', '筘', '筇', '瓲', '煙', '撀', 'ⴄ', 'ⴖ', 'ⴙ', '⾡', '⻍', '㮹', '⽜', '㠤', '⋫', '❨', '㋫', '⾷', '⻊', '㮈', '⽖', '㠔', '⋹', '❖', '㋫', '⾻', '⻔', '辶', '辷', '辨', '髄', '觕', '觔', '觊', '謲', '썂', '썃', '썢', '혵', '범', '벜', '벵', '뽛', 'ꨢ', '뻂', 'ꦾ', '덿', '뛉', 'ꍆ', '빢', '宼', '宵', '实', '呆', '凢', '䑎', '夾', '塤', '䴛', '姬', '亷', '吃', '汈', '汃', '汫', '珻', '滲', '澚', '竹', '渔', '祾', '掄', '晛', '珳', '溾', '濕', '\uF8B7', '\uF8BC', '\uF893', '\uFB3A', '\uEE54', '蝹', '\uEDD8', '\uF746', '\uF2EB', '\uE745', '晴', 'ﭸ', '\uEE01', '\uFAD0', '㶬', '㶥', '㶉', '㉨', '㟞', '≣', '㼻', '㹕', '⬼', '㿆', '⣂', '㈏', '线', '纵', '纙', '籗', '絰', '栎', '粲', '殕', '煕', '瓾', '慰', '籉', '紸', '\uF5E8', '\uF5EB', '\uF5CF', '\uE305', '\uF784', '\uE0FA', '㦪', '㦹', '㦂', 'ⳛ', '㙇', '㏼', '♓', '㬑', '㩲', '⼴', '㯾', 'ⲗ', '㙀', '㏭', '♐', '㬙', '㩱', '⽃', '㯷', 'Ⲉ', '㙒', '㎥', '戺', '戳', '戓', '惒', '懘', '璬', '恛', '眴', '淭', '桚', '緾', '惐', '휇', '휀', '휭', '\uDD0A', '죹', '햼', '퓛', '솺', '픙', '쉴', 'ﺓ', 'ﺇ', 'ﺸ', '\uE136', 'ﰷ', '﵋', '\uE822', 'ﳏ', '\uEBB9', '\uF141', '\uF4CE', '\uE167', 'ﰢ', 'ﵗ', '\uE82C', 'ﳍ', '\uEBAC', '\uF136', '\uF4CC', '\uE165', 'ﰢ', 'ﴁ', '\uE87C', '趦', '趴', '越', '魋', '辸', '飋', '艋', '蟰', '鉚', '輕', '蹯', '鬛', '迾', '飋', '舄', '蟰', '鉍', '載', '蹯', '魕', '辵', '鼑', '鼜', '鼼', '觴', '鴑', '訪', '郠', '镫', '胟', '鷩', '鳁', '覧', '鵔', '設', '郷', '镱', '\uF58D', '\uF50D', '\uF5A3', '\uEA28', '\uF774', '\uF612', '\uE33B', '\uF7CC', '\uE0BB', '渚', 'ￇ', '\uEA62', '\uF729', '\uF655', '\uE32E', '\uF7D3', '\uE0B0', '既', '\uFFD9', '\uEA78', '\uF732', '\uF642', '\uE32A', '\uF7EF', '\uE0A7', '塚', 'ￗ', '\uEA5A', '\uF732', '\uF644', '\uE332', '\uF7C9', '\uE08F', '\uFA28', 'ￒ', '\uEA7B', '\uF73C', '\uF612', '\uE363', '\uF7D9', '\uE0B2', '恵', 'ￊ', '\uEA36', '\uF779', '\uF66F', '\uE31B', '\uF7EC', '\uE083', '署', '￭', '\uEA49', '\uF779', '\uF60D', '\uE33B', '\uF7D1', '\uE0A3', '塚', 'ﾞ', '\uEA62', '\uF735', '\uF655', '\uE333', '\uF7D9', '\uE0AE', '勺', 'ﾂ', '\uDFA2', '\uDFAC', '\uDF8D', '햯', '쁜', '\uDD04', '\uDC66', '줥', '\uDDEB', '쪈', '큑', '헡', '쁔', '\uDD1B', '\uDC7C', '쥞', '\uDDAF', '貃', '貄', '貳', '駲', '荄', '蚊', '鍴', '踸', '轙', '马', '㜶', '㜻', '㜇', '≇', '㣎', '㵫', '⣄', '㖒', '㓿', '↶', '㕢', '∗', '㣀', '㵉', '⢂', '㗜', '錇', '錕', '錵', '貢', '醢', '郳', '薭', '酄', '蘩', '鳼', '饚', '賩', '醾', '郸', '薦', '酓', '蘦', '鳶', '饝', '貳', '釭', '쌚', '썜', '쌩', '줗', '\uDCBE', '쇮', '삟', '헤', '셭', '혁', '쳐', '줋', '\uDCBC', '솫', '색', '햠', '셏', '혺', '쳦', '쥇', '\uDCE4', '쇬', '삅', '헹', '섅', '홤', '첧', '줔', '\uDCEF', '솣', '샎', '햺', '셙', '혰', '쳳', '줉', '\uDCED', '송', '샟', '헶', '섗', '᱓', '᱈', 'ᱧ', 'ẻ', 'ᾂ', '\u0AF2', 'ḷ', 'ॹ', 'Ꭰ', 'ᘙ', 'μ', 'Ỷ', '῁', '઼', 'Ḗ', 'ॲ', 'Ꭵ', 'ᘏ', 'θ', 'Ầ', 'ῐ', '૬', 'Ḑ', 'ॉ', 'Ꭹ', 'ᘌ', 'α', 'ự', 'ᾝ', '઼', 'ꋗ', 'ꋜ', 'ꋢ', '됺', 'ꂒ', '럶', '괭', 'ꢉ', '봹', 'ꁢ', 'ꄅ', '둀', 'ꃉ', '랤', '蜱', '蝠', '蜇', '购', '飁', '薃', '蒢', '醇', '蕲', '鈟', '裙', '赧', '飞', '薒', '蓣', '醐', '蔮', '鈉', '裙', '赵', '颅', '藈', '蒶', '醒', '蕴', '鈊', '裆', '贠', '颗', '薂', '蓯', '醃', '蕰', '鈍', '裋', '赯', '飋', '薩', '蓸', '醇', '蕧', '鈌', '裏', '赶', '颊', '薆', '蓡', '醇', '蕨', '鈝', '裝', '贾', '\uE4DB', '\uE49E', '\uE4EC', '\uEEC7', '\uFB2B', '\uE669', '\uE748', '\uF26D', '\uE698', '\uF1F5', '\uEB33', '\uEE8D', '\uFB34', '\uE678', '\uE709', '\uF27A', '\uE6C4', '\uF1E3', '\uEB33', '\uEE9F', 'ﭯ', '\uE622', '\uE75C', '\uF278', '\uE69E', '\uF1E0', '\uEB2C', '\uEECA', 'ﭽ', '\uE67E', '\uE700', '\uF27F', '\uE6D0', '\uF1E7', '\uEB2A', '\uEE84', '\uFB2D', '\uE675', '\uE746', '\uF22A', '넝', '뇌', '넥', '\uA7F0', '댎', 'ꐶ', '뻧', '뭇', '껠', '뎢', '닌', 'ꞯ', '덙', 'ꐣ', '뺠', '묓', '껲', '뎧', '닕', 'ꞯ', '덊', 'ꐷ', '뻆', '뭃', '껴', '뎤', '닦', 'Ꞻ', '덂', 'ꐷ', '뻯', '뭋', '껪', '뎮', '늀', '\uA7EC', '덍', 'ꐿ', '뻧', '뭆', '껥', '뎘', '달', 'ꞃ', '덴', 'ꑽ', '뺳', '묞', '꺶', '돹', '늏', 'ꞩ', '덞', 'ꐽ', '뺬', '묝', '껱', '돥', '닗', 'ꞹ', '덛', 'ꑽ', '뺭', '묔', '껶', '뎿', '닔', 'Ꞧ', '댎', 'ꑯ', '뻱', '뭀', '껪', '뎦', '님', '\uA7EE', '댎', 'ꐾ', '뻯', '뭉', '꺩', '뎿', '닅', 'Ꞡ', '댂', 'ꐡ', '뻫', '뭉', '껨', '뎮', '닐', 'ꞡ', '댂', 'ꐥ', '뻵', '뭙', '꺩', '돤', '늚', 'Ꞿ', '던', 'ꐦ', '뻪', '묌', '꺻', '뎧', '닍', 'ꞩ', '댖', 'ꐡ', '뻬', '뭂', '껫', '뎳', '늀', '\uA7EC', '䂉', '䃈', '䂰', '䪄', '弰', '䈺', '䍄', '嘣', '䋬', '喵', '佳', '䫈', '彧', '䈫', '䍕', '嘿', '䋞', '嗤', '伫', '䫟', '彿', '䈾', '䍚', '噺', '䋝', '営', '佯', '䫮', '彪', '䈺', '䍘', '嘪', '䋕', '喩', '併', '䪆', '䯩', '䯺', '䯓', '䤁', '䡶', '嵔', '䦷', '廏', '䐑', '䆿', '吀', '䤝', '䡩', '嵞', '䦱', '庆', '䐓', '䆶', '吋', '䥋', '䠇', '崆', '鼲', '鼵', '鼉', '锿', '胇', '鶋', '鳬', '覨', '鴬', '詁'};
			// The key depends on the signing key of the running assembly. Re-signing with a
			// different key changes KeyChars and changes every decoded string.
			byte[] token = Assembly.GetExecutingAssembly ().GetName ().GetPublicKeyToken ();
			int count = token.Length;
			char[] key = new char [count];
			for (int i = 0; i < count; i++) {
				int value = token [i] & 255;
				// Each token byte v becomes v ^ (v << 5). For example 0x03 gives 3 ^ 96 = 99, and
				// 0xFF gives 0x00FF ^ 0x1FE0 = 0x1F1F (7967).
				key [i] = (char) (value ^ (value << 5));
			}
			KeyChars = key;
			// 60 slots: the slot numbers stored in the records must stay in the range 0 to 59.
			Cache = new string [60];
		}

	}
}
