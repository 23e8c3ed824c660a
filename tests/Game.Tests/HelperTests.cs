/*
 * Unit tests for the helper classes, called directly from the test process with no game session.
 * They cover encryption framing, dates that survive culture and zone changes, request signatures,
 * time formatting, the serialisable dictionary wrapper, the bit array, the two-key dictionary and
 * Utils' text formatting. Two tests change process-wide state (the current culture and the TZ
 * variable) and restore it in a finally block, so later tests see the old value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HelperTests
    {
        private const string Key = "0123456789abcdef";
        private const string Message = "{\"events\":[{\"action\":\"login\"},{\"action\":\"play\"}]}";

        [Fact]
        public void DecryptReadsBackEncrypt128WithTheHeaderSkipped()
        {
            // The three header bytes are put in front of the ciphertext as a frame. Decrypt must
            // skip exactly header.Length bytes before decrypting, both in its byte-array overload
            // and in its Base64-string overload.
            byte[] header = { 7, 7, 7 };
            byte[] framed = header.Concat(Convert.FromBase64String(RijndaelMgr.Encrypt128(Message, Key))).ToArray();
            Assert.Equal(Message, Encoding.UTF8.GetString(RijndaelMgr.Decrypt(framed, Key, header)));
            Assert.Equal(Message, RijndaelMgr.Decrypt(Convert.ToBase64String(framed), Key, header));
        }

        [Fact]
        public void LoginDateReadsBackAfterTheCultureChanges()
        {
            CultureInfo was = CultureInfo.CurrentCulture;
            try
            {
                var user = new User();
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // The day is above 12. If the stored form followed the current culture, a value
                // written in German day-month order and read in US month-day order would fail or
                // come back as a different date.
                user.LoginDate = new DateTime(2026, 12, 13);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal(new DateTime(2026, 12, 13), user.LoginDate);
            }
            finally
            {
                CultureInfo.CurrentCulture = was;
            }
        }

        [Fact]
        public void SignatureIsTimestampAndHmacOfTimestampThenBody()
        {
            foreach (byte[] body in new[] { Encoding.UTF8.GetBytes(Message), null })
            {
                // The signature is "timestamp,hex". Below, the HMAC-SHA256 is rebuilt over the
                // timestamp's UTF-8 bytes followed by the body, with a null body taken as empty,
                // and 64 lowercase hex digits are expected for its 32 bytes.
                string[] parts = SignatureUtils.generateSignature(body).Split(',');
                Assert.True(long.Parse(parts[0]) > 0);
                using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("YOUR_SIGNATURE_SECRET")))
                {
                    byte[] signed = Encoding.UTF8.GetBytes(parts[0]).Concat(body ?? new byte[0]).ToArray();
                    string hex = string.Concat(hmac.ComputeHash(signed).Select(b => b.ToString("x2")));
                    Assert.Equal(64, parts[1].Length);
                    Assert.Equal(hex, parts[1]);
                }
            }
        }

        [Fact]
        public void TimeUtilsFormatsAsItsCommentsSay()
        {
            // 3725 s is 1 h 2 min 5 s. For 125 s there is no hour, and the hour unit is left out
            // rather than printed as zero.
            Assert.Equal("1时2分5秒", TimeUtils.FormatTime(3725));
            Assert.Equal("2分5秒", TimeUtils.FormatTime(125));
            Assert.Equal("01:02:05", TimeUtils.GetCountDownStrAs_HMS(3725));
            // The minute-second form does not wrap at an hour, so 3725 s gives 62 minutes and 5
            // seconds.
            Assert.Equal("62:05", TimeUtils.GetCountDownStrAs_MS(3725));
            Assert.Equal("00:00", TimeUtils.GetFormatCountDownStr(0));
            // From one day upward only whole days are shown, in the singular for exactly one.
            // Below a day it falls back to minutes and seconds.
            Assert.Equal("2 days", TimeUtils.GetFormatCountDownStr(2 * 86400 + 5));
            Assert.Equal("1 day", TimeUtils.GetFormatCountDownStr(86400 + 5));
            Assert.Equal("02:05", TimeUtils.GetFormatCountDownStr(125));
            // This one counts minutes. 1501 = 1440 + 60 + 1 gives 1d 1h 1m. For 1500 the zero
            // minute part is dropped but the trailing space stays.
            Assert.Equal("1d 1h 1m", TimeUtils.GetDayAndHourAndMinuteStr(1501));
            Assert.Equal("1d 1h ", TimeUtils.GetDayAndHourAndMinuteStr(1500));
            // Hours are not wrapped at 24: 173552 s = 48 × 3600 + 752, and 752 s is 12 min 32 s.
            Assert.Equal("48:12:32", TimeUtils.GetTimeStringWithHourFormat(173552));
            string local = DateTimeOffset.FromUnixTimeSeconds(3725).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            Assert.Equal(local, TimeUtils.FormatDateTime(3725));
        }

        [Fact]
        public void StampsTakeTheZoneOffsetOfTheirOwnDate()
        {
            string tz = Environment.GetEnvironmentVariable("TZ");
            try
            {
                // Mono reads TZ again once the cached zone is cleared. Berlin is +1 in 1970, +2 in July.
                SetZone("Europe/Berlin");
                // 1719835200 is noon UTC. The expected 14:00 uses Berlin's summer offset of +2 for
                // that stamp's own date, not the +1 that held at the epoch.
                Assert.Equal("2024-07-01 14:00:00", TimeUtils.FormatDateTime(1719835200));
                // The stamp for now must match UTC within a minute, so no zone offset, from either
                // date, may leak into it.
                Assert.InRange(TimeUtils.GetTotalSecondsSince1970() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -60, 60);
                // Singapore is +7:30 in 1970 and +8 today.
                SetZone("Asia/Singapore");
                Assert.InRange(TimeUtils.GetTotalMillisecondsSince1970UTC() - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), -60000, 60000);
            }
            finally
            {
                // Restoring TZ also clears the cached zone, so later tests read the process's own
                // zone again. A null value removes the variable.
                SetZone(tz);
            }
        }

        private static void SetZone(string tz)
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }

        [Fact]
        public void SameDayAndPreviousDayCompareWholeDates()
        {
            DateTime now = DateTime.Now;
            Assert.True(TimeUtils.IsSameDayAboutNow(now.ToString("s")));
            // A date exactly a year back has the same month and day as today. These negative cases
            // therefore catch any comparison that ignores the year.
            Assert.False(TimeUtils.IsSameDayAboutNow(now.AddYears(-1).ToString("s")));
            Assert.True(TimeUtils.IsPreDayAboutNow(now.AddDays(-1).ToString("s")));
            Assert.False(TimeUtils.IsPreDayAboutNow(now.AddYears(-1).AddDays(-1).ToString("s")));
        }

        [Fact]
        public void NewWeekAndDayCountGoByCalendarDates()
        {
            DateTime now = DateTime.Now;
            // The same weekday a week ago, in the last second of that day.
            string lastWeek = now.Date.AddDays(-6).AddSeconds(-1).ToString("s");
            Assert.True(TimeUtils.CheckIsInNewWeek(ref lastWeek));
            string today = now.Date.ToString("s");
            // A stamp at today's midnight lies in the current week, so it must not count as a new
            // one.
            Assert.False(TimeUtils.CheckIsInNewWeek(ref today));
            // Five years back hold a leap day in the four whole years between.
            Assert.Equal((now.Date - now.AddYears(-5).Date).Days, TimeUtils.GetDiffTotalDaysToNow(now.AddYears(-5)));
        }

        [Fact]
        public void ConvertStringToDateTimeReadsEightToFourteenDigits()
        {
            // Eight digits are read as a date at midnight. With eleven digits only the hour after
            // the date is taken, and the trailing 7 does not become minutes. Fourteen digits give
            // the full time.
            Assert.Equal(new DateTime(2024, 3, 5), TimeUtils.ConvertStringToDateTime("20240305"));
            Assert.Equal(new DateTime(2024, 3, 5, 14, 0, 0), TimeUtils.ConvertStringToDateTime("20240305147"));
            Assert.Equal(new DateTime(2024, 3, 5, 14, 25, 30), TimeUtils.ConvertStringToDateTime("20240305142530"));
            // Seven or fifteen digits, separators, empty and null input all fall back to the Unix
            // epoch's first day instead of throwing.
            foreach (string bad in new[] { "2024030", "202403051425301", "2024-3-05", "", null })
            {
                Assert.Equal(new DateTime(1970, 1, 1), TimeUtils.ConvertStringToDateTime(bad));
            }
        }

        [Fact]
        public void JsonSerializationGivesBackTheDictionaryAfterARoundTrip()
        {
            var saved = new JsonSerialization<string, int>(new Dictionary<string, int> { { "tree", 2 }, { "house", 3 } });
            // Both callbacks are called by hand, with no serializer in between, so only the
            // wrapper's own round trip is checked: its stored form must rebuild the same key-value
            // pairs.
            saved.OnBeforeSerialize();
            saved.OnAfterDeserialize();
            Assert.Equal(new Dictionary<string, int> { { "tree", 2 }, { "house", 3 } }, saved.ToDic());
        }

        [Fact]
        public void BitArraySetsAndGetsBitsAcrossWords()
        {
            // Two 32-bit words, all zero. Bit n lives in word n / 32 at position n % 32, so 37 is
            // bit 5 of word 1 (0x20) and 31 is the top bit of word 0.
            var bits = new BitArray(0, 2);
            bits.Set(true, 37);
            bits.Set(true, 31);
            // Bit 64 lies past both words. Setting it changes nothing, reading it gives false, and
            // the words stay as asserted below.
            bits.Set(true, 64);
            Assert.True(bits.get(37));
            Assert.True(bits.get(31));
            Assert.False(bits.get(5));
            Assert.False(bits.get(64));
            Assert.Equal(new uint[] { 0x80000000, 0x20 }, bits.m_array);
            bits.Set(false, 37);
            Assert.False(bits.get(37));

            // The copy starts with every bit set, so any bit still set after Copy would reveal a
            // bit that was not taken over.
            var copy = new BitArray(uint.MaxValue, 2);
            copy.Copy(bits);
            Assert.True(copy.get(31));
            Assert.False(copy.get(0));

            // Copy takes the other's size too, narrower or wider.
            bits.Set(true, 37);
            var narrow = new BitArray(0, 1);
            narrow.Copy(bits);
            Assert.True(narrow.get(37));
            copy.Copy(new BitArray(0, 1));
            Assert.False(copy.get(37));
        }

        [Fact]
        public void MultiKeyDictionaryAddsOnReadAndChecksBothKeys()
        {
            var skins = new MultiKeyDictionary<int, string, bool>();
            // ContainsKey on an absent first key adds no entry, so the dictionary stays empty. The
            // indexer on the first key does add an inner dictionary, which the assignment below
            // relies on.
            Assert.False(skins.ContainsKey(1, "tree"));
            Assert.Empty(skins);
            skins[1]["tree"] = true;
            Assert.True(skins.ContainsKey(1, "tree"));
            Assert.False(skins.ContainsKey(1, "house"));
            Assert.Single(skins);
        }

        [Fact]
        public void UtilsFormatters()
        {
            // Minutes are not wrapped at an hour, so 6000 s shows as 100:00.
            Assert.Equal("02:05", Utils.GetMinuteSecondFormat(125));
            Assert.Equal("100:00", Utils.GetMinuteSecondFormat(6000));
            // The float is rounded to two decimals and written with the current culture's decimal
            // separator.
            Assert.Equal("3" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "14", Utils.GetRightFormatValueStr(3.14159f));

            var text = new Text();
            Utils.RefreshUnLockTxt(text, 3, (int)SkinType.Mount);
            Assert.Equal("还差3关解锁新座驾", text.text);
            // With the last argument true, the count is wrapped in a colour tag. The skin type
            // picks the noun at the end.
            Utils.RefreshUnLockTxt(text, 12, (int)SkinType.RedPacket, true);
            Assert.Equal("还差<color=#d53a26>12</color>关解锁新红包", text.text);

            Assert.Equal("三", Utils.GetCalenderStr(3));
            Assert.Equal("十", Utils.GetCalenderStr(10));
            Assert.Equal("二十一", Utils.GetCalenderStr(21));
            // IsZero's threshold lies somewhere between 1e-7 and 0.001.
            Assert.True(Utils.IsZero(1e-7f));
            Assert.False(Utils.IsZero(0.001f));
        }
    }
}
