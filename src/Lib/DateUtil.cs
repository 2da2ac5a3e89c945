/*
 * Date helpers that treat a week as running from Monday to Sunday. Week results are set to
 * midnight, and the month helpers use only the year and month of their input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorvoLin.Lib;

public static class DateUtil
{
    
    public static DateTime GetFirstDayOfWeek(DateTime date)
    {
        DayOfWeek day = DayOfWeek.Monday;
        // Example: Wednesday gives (7 + (3 - 1)) % 7 = 2, so it steps back two days to Monday;
        // Sunday gives (7 + (0 - 1)) % 7 = 6, so it steps back to the previous Monday.
        int diff = (7 + (date.DayOfWeek - day)) % 7;
        return date.AddDays(-diff).Date;
    }
    
    public static List<DateTime[]> GetWeekPeriods(DateTime From)
    {
        List<DateTime[]> dates = new List<DateTime[]>();
        var firstWeek = DateUtil.GetFirstDayOfWeek(From);
        var dateStart = (firstWeek).AddYears(-1);
        var dateEnd = (firstWeek).AddYears(1);

        // Steps seven days at a time from one year before to one year after the Monday of From's
        // week, collecting [Monday, Sunday] pairs, roughly 105 of them.
        for (var d = dateStart; d.CompareTo(dateEnd) < 0; d = d.AddDays(7))
        {
            dates.Add(new DateTime[] { DateUtil.GetFirstDayOfWeek(d), DateUtil.GetLastDayOfWeek(d) });
        }

        return dates;
    }
    
    public static DateTime GetLastDayOfWeek(DateTime dateRef)
    {
        // A Sunday is returned as passed, with its time of day kept; any other day gives the
        // following Sunday at midnight.
        if (dateRef.DayOfWeek == DayOfWeek.Sunday)
            return dateRef;

        return DateUtil.GetFirstDayOfWeek(dateRef).AddDays(6).Date;
    }

    public static DateTime GetNextWeek(DateTime From)
    {
        var dateFrom = DateUtil.GetLastDayOfWeek(From);
        dateFrom = dateFrom.AddDays(1);
        return dateFrom.Date;
    }

    public  static DateTime GetFirstDayOfMonth(DateTime from)
    {
        return new DateTime(from.Year, from.Month, 1);
    }
    public  static DateTime GetLastDayOfMonth(DateTime from)
    {
        return new DateTime(from.Year, from.Month, DateTime.DaysInMonth(from.Year, from.Month));
    }
    public static DateTime GetLastSundayOfMonth(int year, int month)
    {
        // Créer une date pour le premier jour du mois
        DateTime firstDayOfMonth = new DateTime(year, month, 1);

        // Obtenir le dernier jour du mois actuel
        DateTime lastDayOfMonth = firstDayOfMonth.AddDays(DateTime.DaysInMonth(year, month) - 1);

        // Reculer jusqu'à ce que nous atteignions un dimanche
        while (lastDayOfMonth.DayOfWeek != DayOfWeek.Sunday)
        {
            // Walks back at most six days from the month's last day to reach a Sunday.
            lastDayOfMonth = lastDayOfMonth.AddDays(-1);
        }

        return lastDayOfMonth;
    }
}
