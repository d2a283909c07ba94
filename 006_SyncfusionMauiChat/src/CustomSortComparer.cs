/*
 * Orders chat messages, or message groups keyed by date text, by date, and flips the result when
 * SortDirection is descending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Syncfusion.Maui.DataSource.Extensions;

namespace Syncfusion.Maui.Chat
{
    internal class CustomSortComparer : IComparer<object>
    {
        public ListSortDirection SortDirection { get; set; }

        public int Compare(object? x, object? y)
        {
            var xDate = DateTime.MaxValue;
            var yDate = DateTime.MaxValue;

            if (x is MessageBase)
            {
                var y1 = y as MessageBase;
                xDate = ((MessageBase)x).DateTime;
                yDate = y1!.DateTime;
            }
            else if (x is GroupResult)
            {
                var y1 = y as GroupResult;
                // Keys are parsed as day/month/year text, so a key in any other shape makes
                // ParseExact throw; y is assumed to be the same kind as x.
                xDate = DateTime.ParseExact(((GroupResult)x).Key!.ToString()!, "d/M/yyyy", CultureInfo.InvariantCulture);
                yDate = DateTime.ParseExact(y1!.Key!.ToString()!, "d/M/yyyy", CultureInfo.InvariantCulture);
            }

            var r = DateTime.Compare(xDate, yDate);

            if (r < 0)
            {
                return SortDirection == ListSortDirection.Ascending ? -1 : 1;
            }
            else
            {
                // Equal dates fall here, as do items of neither kind, which both keep
                // DateTime.MaxValue, so the result is never 0.
                return SortDirection == ListSortDirection.Ascending ? 1 : -1;
            }
        }
    }
}
