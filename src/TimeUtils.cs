/*
 * Time helpers for counts since the Unix epoch, conversion of epoch seconds and digit-only date
 * strings into DateTime, countdown and duration text, and day or week rollover checks on times
 * saved as strings. Most text builders write into the shared Utils.StrBuilder after clearing it,
 * and GetFormatCountDownStr also keeps its parts in static fields. Strings saved by the rollover
 * checks use the current culture's DateTime format and are read back with TryParse.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class TimeUtils {
    /// <summary>
    /// Constants may refer to ones declared after them. Week2Second is 604800 and Day2Second is
    /// 86400.
    /// </summary>
    public const int Week2Second = 7 * Day2Second;
    public const int Day2Second = Hour2Second * 24;
    public const int Hour2Second = Minute2Second * 60;
    public const int Hour2Minute = 60;
    public const int Minute2Second = 60;
    public const int Day2Hour = 24;
    private const uint DAY_PER_YEAR = 365;
    private const uint DAY_PER_MONTH = 30;
    private const uint DAY_PER_WEEK = 7;

    /// <summary>
    /// Its Kind is unspecified. Subtracting it from DateTime.UtcNow still measures from the UTC
    /// epoch, since DateTime subtraction compares ticks only.
    /// </summary>
    public static readonly DateTime DateTime_1970_01_01 = new DateTime (1970, 1, 1);
    public static readonly DateTime LocalTime_1970_01_01 = DateTime.MinValue;

    public static string OverTimeStr = "00:00";

    static TimeUtils () {
        // Holds the epoch as local clock time; in a UTC+8 zone that is 08:00 on the epoch day.
        LocalTime_1970_01_01 = TimeZoneInfo.ConvertTimeFromUtc (DateTime_1970_01_01, TimeZoneInfo.Local);
    }

    public static double GetTotalMillisecondsSince1970 () {
        DateTime dateTimeNow = DateTime.UtcNow;
        TimeSpan totalTime = dateTimeNow.Subtract (DateTime_1970_01_01);
        return totalTime.TotalMilliseconds;
    }

    public static long GetTotalMillisecondsSince1970UTC () {
        // Both sides are UTC, so the count runs from the Unix epoch whatever offset the zone had in
        // 1970 or has today.
        TimeSpan totalTime = DateTime.UtcNow.Subtract (DateTime_1970_01_01);
        return (long)totalTime.TotalMilliseconds;
    }

    public static int GetTimeZone () {
        // The offset is taken for the current moment, so daylight saving is included; UTC+8 gives
        // 28800.
        TimeSpan timeLocalZone = TimeZoneInfo.Local.GetUtcOffset (DateTime.Now);
        return (int)timeLocalZone.TotalSeconds;
    }

    public static double GetTotalSecondsSince1970 () {
        DateTime dateTimeNow = DateTime.UtcNow;
        TimeSpan totalTime = dateTimeNow.Subtract (DateTime_1970_01_01);
        return totalTime.TotalSeconds;
    }

    public static TimeSpan GetTimeSpanSince1970 () {
        return DateTime.UtcNow.Subtract (DateTime_1970_01_01);
    }

    public static int GetRemainTime (DateTime endTime) {
        // The result is negative once endTime has passed, and the cast drops the fraction toward
        // zero.
        var span = endTime - DateTime.Now;
        return (int)span.TotalSeconds;
    }

    static string m_timeDays = "";

    public static string TimeDays {
        get {
            // Filled with the English word the first time it is read.
            if (string.IsNullOrEmpty (m_timeDays)) {
                m_timeDays = "days";
            }
            return m_timeDays;
        }
    }

    static string m_timeday = "";
    public static string TimeDay {
        get {
            if (string.IsNullOrEmpty (m_timeday)) {
                m_timeday = "day";
            }
            return m_timeday;
        }
    }

    public static string FormatDateTime (uint timeSec) {
        var time = GetLocalTime (timeSec);
        return string.Format ("{0:yyyy-MM-dd HH:mm:ss}", time);
    }

    public static string FormatTime (uint timeSec) {
        // timeSec / Hour2Second is integer division. 3725 gives hours 1, minutes 2, seconds 5,
        // which is "1时2分5秒"; 125 takes the else branch and gives "2分5秒".
        var hours = Mathf.FloorToInt (timeSec / Hour2Second);
        string result;
        if (hours > 0) {
            var minutes = Mathf.FloorToInt ((timeSec - hours * Hour2Second) / Minute2Second);
            var second = Mathf.FloorToInt (timeSec - hours * Hour2Second - minutes * Minute2Second);
            result = string.Format ("{0}时{1}分{2}秒", hours, minutes, second);
        } else {
            var minutes = Mathf.FloorToInt (timeSec / 60f);
            var second = Mathf.FloorToInt (timeSec - minutes * 60u);
            result = string.Format ("{0}分{1}秒", minutes, second);
        }

        return result;
    }

    public static DateTime GetLocalTime (uint timeStamp) {
        DateTime dtStart = DateTime_1970_01_01;
        // Appending seven zeros multiplies the seconds by 10^7, the number of 100-nanosecond ticks
        // in a second, so stamp 1 becomes one second past the epoch.
        long lTime = long.Parse (timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan (lTime);
        // The stamp counts from the Unix epoch in UTC; it takes the zone's offset on its own date.
        return TimeZoneInfo.ConvertTimeFromUtc (dtStart.Add (toNow), TimeZoneInfo.Local);
    }

    public static string GetRemainTimeUntilClose (string endTime, out float refreshInterval) {
        DateTime endDateTime = ConvertStringToDateTime (endTime);
        var totalSeconds = (endDateTime - DateTime.Now).TotalSeconds;

        // With more than a day left the text shows whole days, so the next refresh is due when the
        // rest of the current day runs out. For example, 90000 seconds left shows "1 day" and
        // refreshes in 3600. Under a day the seconds are shown, so the refresh is every second.
        if (totalSeconds > 1 * Day2Second) {
            refreshInterval = (float)totalSeconds % (1 * Day2Second);
        } else {
            refreshInterval = 1f;
        }

        return GetFormatCountDownStr (totalSeconds);
    }

    public static string GetRemainTimeUntilClose (DateTime endTime, out float refreshInterval) {
        var totalSeconds = (endTime - DateTime.Now).TotalSeconds;

        if (totalSeconds > 1 * Day2Second) {
            refreshInterval = (float)totalSeconds % (1 * Day2Second);
        } else {
            refreshInterval = 1f;
        }

        return GetFormatCountDownStr (totalSeconds);
    }

    /// <summary>
    /// Same as the first string overload, but it also hands back the raw seconds left, which are
    /// negative once the time is past.
    /// </summary>
    public static string GetRemainTimeUntilClose (string endTime, out float refreshInterval, out double remainSeconds) {
        var endDateTime = ConvertStringToDateTime (endTime);
        var totalSeconds = (endDateTime - DateTime.Now).TotalSeconds;
        remainSeconds = totalSeconds;
        if (totalSeconds > 1 * Day2Second) {
            refreshInterval = (float)totalSeconds % (1 * Day2Second);
        } else {
            refreshInterval = 1f;
        }

        return GetFormatCountDownStr (totalSeconds);
    }

    /// <summary>
    /// Reads yyyyMMdd, optionally followed by HH, mm and ss. Input that fails CheckInputValue
    /// returns the epoch.
    /// </summary>
    public static DateTime ConvertStringToDateTime (string dateString) {
        DateTime result = DateTime_1970_01_01;

        if (CheckInputValue (dateString) == false) {
            return result;
        }

        int lastIndex = 0;
        int len = 4;

        int year = int.Parse (dateString.Substring (0, len));
        // len /= 2 runs after lastIndex += len, so the month is read at 4 with length 2, and every
        // later field is two digits.
        int month = int.Parse (dateString.Substring (lastIndex += len, len /= 2));
        int day = int.Parse (dateString.Substring (lastIndex += len, len));

        int hour = 0;
        int minute = 0;
        int second = 0;

        // Each optional field is read only when two more digits remain. A 10-digit string sets the
        // hour, 12 digits add minutes and 14 add seconds; a ninth, eleventh or thirteenth trailing
        // digit is ignored.
        if (dateString.Length >= lastIndex + 2 * len) {
            hour = int.Parse (dateString.Substring (lastIndex += len, len));
        }

        if (dateString.Length >= lastIndex + 2 * len) {
            minute = int.Parse (dateString.Substring (lastIndex += len, len));
        }

        if (dateString.Length >= lastIndex + 2 * len) {
            second = int.Parse (dateString.Substring (lastIndex += len, len));
        }
        // The result is marked UTC. A month or day outside the calendar makes the DateTime
        // constructor throw.
        result = new DateTime (year, month, day, hour, minute, second, DateTimeKind.Utc);

        return result;
    }

    private static bool CheckInputValue (string value) {
        if (string.IsNullOrEmpty (value)) {
            return false;
        }

        var regex = new Regex ("^[0-9]*$"); //纯数字
        if (regex.IsMatch (value)) { //是纯数字
            // Only strings of 8 to 14 digits pass, the lengths ConvertStringToDateTime splits.
            if (value.Length > 7 && value.Length < 15) {
                return true;
            }
        }
        return false;
    }

    public static string GetCountDownStrAs_HMS (double totalSecods) {
        // 3725 gives "01:02:05". Under an hour GetTimeStr drops the hour part, so 125 gives
        // "02:05".
        int hours = Mathf.FloorToInt ((float)(totalSecods / Hour2Second));
        int minutes = Mathf.FloorToInt ((float)((totalSecods - (hours * Hour2Second)) / Minute2Second));
        int seconds = Mathf.FloorToInt ((float)(totalSecods - (hours * Hour2Second) - (minutes * Minute2Second)));
        return GetTimeStr (hours, minutes, seconds);
    }

    public static string GetCountDownStrAs_MS (double totalSecods) {
        // Minutes are not capped at 59, so 3725 gives "62:05".
        int minutes = Mathf.FloorToInt ((float)(totalSecods / Minute2Second));
        int seconds = Mathf.FloorToInt ((float)(totalSecods - (minutes * Minute2Second)));
        return GetTimeStr (0, minutes, seconds);
    }
    static int m_day;
    static int m_hour;
    static int m_minutes;
    static int m_seconds;

    public static string GetFormatCountDownStr (double totalSeconds) {
        if (totalSeconds <= 0) {
            Utils.StrBuilder.Clear ();
            Utils.StrBuilder.Append ("00:00");
            return Utils.StrBuilder.ToString ();
        }

        // Two or more days show "N days" and exactly one shows "1 day". Only under a day does the
        // clock form appear: 3725 gives "01:02:05", and 59.9 gives "00:59" because the seconds are
        // floored.
        m_day = Mathf.FloorToInt ((float)(totalSeconds / Day2Second));
        if (m_day >= 2) {
            Utils.StrBuilder.Clear ();
            Utils.StrBuilder.Append (m_day);
            Utils.StrBuilder.Append (" ");
            Utils.StrBuilder.Append (TimeDays);
            return Utils.StrBuilder.ToString ();
        } else if (m_day == 1) {
            Utils.StrBuilder.Clear ();
            Utils.StrBuilder.Append (m_day);
            Utils.StrBuilder.Append (" ");
            Utils.StrBuilder.Append (TimeDay);
            return Utils.StrBuilder.ToString ();
        }

        // m_day is 0 here, so the day terms subtract nothing.
        m_hour = Mathf.FloorToInt ((float)((totalSeconds - (m_day * Day2Second)) / Hour2Second));
        m_minutes = Mathf.FloorToInt ((float)(totalSeconds - (m_day * Day2Second) - (m_hour * Hour2Second)) / 60f);
        m_seconds = Mathf.FloorToInt ((float)(totalSeconds - (m_day * Day2Second) - (m_hour * Hour2Second) - (m_minutes * Minute2Second)));

        return GetTimeStr (m_hour, m_minutes, m_seconds);
    }

    public static string GetTimeStr (int hours, int minutes, int seconds) {
        Utils.StrBuilder.Clear ();
        // Hours appear only when positive, and each part under 10 gets a leading zero. So 1, 2, 5
        // gives "01:02:05" and 0, 2, 5 gives "02:05".
        if (hours > 0) {
            if (hours / 10 < 1) {
                Utils.StrBuilder.Append ("0");
            }
            Utils.StrBuilder.Append (hours);
            Utils.StrBuilder.Append (":");
        }

        if (minutes / 10 < 1) {
            Utils.StrBuilder.Append ("0");
        }
        Utils.StrBuilder.Append (minutes);
        Utils.StrBuilder.Append (":");

        if (seconds / 10 < 1) {
            Utils.StrBuilder.Append ("0");
        }
        Utils.StrBuilder.Append (seconds);
        return Utils.StrBuilder.ToString ();
    }

    public static string GetDayAndHourAndMinuteStr (int minutes) {
        Utils.StrBuilder.Clear ();
        // 1500 minutes gives day 1, hour 1, minute 0, and the text "1d 1h " with a trailing space.
        // Zero parts are skipped, so 0 gives an empty string.
        var day = minutes / (Day2Hour * Hour2Minute);
        var hour = (minutes - day * Day2Hour * Hour2Minute) / Hour2Minute;
        var minute = minutes - day * Day2Hour * Hour2Minute - hour * Hour2Minute;

        if (day != 0) {
            Utils.StrBuilder.Append (day.ToString ());
            Utils.StrBuilder.Append ("d ");
        }
        if (hour != 0) {
            Utils.StrBuilder.Append (hour.ToString ());
            Utils.StrBuilder.Append ("h ");
        }
        if (minute != 0) {
            Utils.StrBuilder.Append (minute.ToString ());
            Utils.StrBuilder.Append ("m");
        }
        return Utils.StrBuilder.ToString ();
    }

    static DateTime EndTime2Tomorrow = DateTime.MinValue;
    public static double GetRemainTime2tomorrow () {

        // The cached next local midnight is recomputed only after it has passed. The MinValue
        // start forces the first computation.
        if (DateTime.Now.Subtract (EndTime2Tomorrow).TotalSeconds > 0) {
            DateTime tomorrow = DateTime.Now.AddDays (1);
            EndTime2Tomorrow = new DateTime (tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 0, 0);

        }
        return EndTime2Tomorrow.Subtract (DateTime.Now).TotalSeconds;
    }

    /// <summary>
    /// Counts calendar days, ignoring the time of day. Each whole year in between counts its own
    /// days, 366 for a leap year. A firstTime in a later year gives -1.
    /// </summary>
    public static int GetDiffTotalDaysToNow (DateTime firstTime) {
        int diffYear = DateTime.Now.Year - firstTime.Year;
        if (diffYear == 0) {
            return DateTime.Now.DayOfYear - firstTime.DayOfYear;
        } else if (0 < diffYear) {
            // Adds the rest of firstTime's year, the days into this year, and the days of every
            // whole year in between. From the second-to-last day of one year to the second day of
            // the next, that gives 1 + 2 + 0 = 3.
            return (new DateTime (firstTime.Year, 12, 31)).DayOfYear - firstTime.DayOfYear +
                DateTime.Now.DayOfYear + (new DateTime (DateTime.Now.Year, 1, 1) - new DateTime (firstTime.Year + 1, 1, 1)).Days;
        }
        return -1; //date is unnormal
    }

    public static double GetDiffTotalSecondsToNow (DateTime firstTime) {
        // Both sides subtract the same epoch, so this equals DateTime.Now minus firstTime in
        // seconds, with firstTime read as local time.
        return DateTime.Now.Subtract (DateTime_1970_01_01).TotalSeconds - firstTime.Subtract (DateTime_1970_01_01).TotalSeconds;
    }

    public static bool CheckIsInNewDay (ref string lastOpenTime) {
        DateTime timeNow = DateTime.Now;
        // A missing saved time counts as a new day and records now.
        if (string.IsNullOrEmpty (lastOpenTime)) {
            lastOpenTime = timeNow.ToString ();
            return true;
        }
        DateTime lastTime;
        if (DateTime.TryParse (lastOpenTime, out lastTime)) {
            // Any forward step in year, month or day counts, so a later month with a smaller day
            // number still passes the month test. The saved string is updated only when a new day
            // is found; an unparsable string gives false and is left as it is.
            if ((timeNow.Year - lastTime.Year > 0)
                || (timeNow.Month - lastTime.Month > 0)
                || (timeNow.Day - lastTime.Day > 0)) {
                lastOpenTime = timeNow.ToString ();
                return true;
            }
        }
        return false;
    }

    public static bool CheckIsInNewWeek (ref string lastOpenTime) {
        DateTime timeNow = DateTime.Now;
        if (string.IsNullOrEmpty (lastOpenTime)) {
            lastOpenTime = timeNow.ToString ();
            return true;
        }
        // Apart from the empty case, the saved string is not rewritten by this method.
        DateTime lastTime;
        if (DateTime.TryParse (lastOpenTime, out lastTime)) {
            // Weekdays are renumbered 1 for Monday through 7 for Sunday, so weeks start on Monday.
            // An earlier weekday now than last time means a Monday was crossed.
            var day1 = (int)timeNow.DayOfWeek;
            if (day1 == 0) //周日的索引是0
            {
                day1 = 7;
            }
            var day2 = (int)lastTime.DayOfWeek;
            if (day2 == 0) {
                day2 = 7;
            }

            if (day1 < day2) {
                return true;
            }

            // Seven or more calendar days on, the same or a later weekday is in a later week,
            // whatever the time of day.
            if (timeNow.Date.Subtract (lastTime.Date).TotalDays >= 7)
            {
                return true;
            }

            return false;
        }
        return false;
    }

    public static int JudgeTwoTimeStr (string str1, string str2) {
        DateTime time1, time2;
        // Returns time1.CompareTo(time2), which is negative, zero or positive. If either string
        // fails to parse the result is 0, the same as equal.
        if (DateTime.TryParse (str1, out time1) && DateTime.TryParse (str2, out time2)) {
            return time1.CompareTo (time2);
        }
        return 0;
    }

    public static bool IsSameDayAboutNow (string str) {
        DateTime time;
        if (DateTime.TryParse (str, out time)) {
            // The whole date is compared, so the same day number in another month does not match.
            return DateTime.Now.Date.Equals (time.Date);
        }
        return false;
    }

    public static bool IsPreDayAboutNow (string str) {
        DateTime time;
        if (DateTime.TryParse (str, out time)) {
            // True when str falls on the calendar day before today.
            return (DateTime.Now.Date).Equals (time.AddDays (1).Date);
        }
        return false;
    }

    public static int GetNativeWeekSince1970 () {
        DateTime dateLast = DateTime.Now.ToLocalTime ();
        // Counts whole weeks since a Monday just after the epoch, so the count steps up at each
        // local Monday midnight. ToLocalTime leaves DateTime.Now unchanged.
        TimeSpan totalTime = dateLast.Subtract (new DateTime (1970, 1, 5, 0, 0, 0));
        return (int)(totalTime.TotalSeconds / TimeUtils.Week2Second);
    }

    public static string GetTimeStringWithHourFormat (float time) {
        // The float is truncated to whole seconds, and hours are not capped. 4800 gives
        // "01:20:00", 173552 gives "48:12:32" and 0 gives "00:00:00".
        int nHour = (int)time / TimeUtils.Hour2Second;
        int nMinute = ((int)time - nHour * TimeUtils.Hour2Second) / TimeUtils.Minute2Second;
        int nSecond = ((int)time - nHour * TimeUtils.Hour2Second) - nMinute * TimeUtils.Minute2Second;

        Utils.StrBuilder.Clear ();
        if (nHour < 10) {
            Utils.StrBuilder.Append ("0");
        }
        Utils.StrBuilder.Append (nHour);
        Utils.StrBuilder.Append (":");
        if (nMinute < 10) {
            Utils.StrBuilder.Append ("0");
        }
        Utils.StrBuilder.Append (nMinute);
        Utils.StrBuilder.Append (":");

        if (nSecond < 10) {
            Utils.StrBuilder.Append ("0");
        }
        Utils.StrBuilder.Append (nSecond);
        return Utils.StrBuilder.ToString ();
    }

    public static void Test () {
        // Each sample conversion is logged through Debug.LogError.
        Debug.LogError (GetTimeStringWithHourFormat (120));
        Debug.LogError (GetTimeStringWithHourFormat (3600));
        Debug.LogError (GetTimeStringWithHourFormat (4800));
        Debug.LogError (GetTimeStringWithHourFormat (173552));
        Debug.LogError (GetTimeStringWithHourFormat (0));
    }
}
