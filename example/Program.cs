/*
 * Drives an AssetDetailPageApplet through an AppletHost from a script read on standard input. Main
 * starts the host on App_Data/AssetManagement.xml, opens the applet and prints its state. It then
 * routes each script line, optionally prefixed by @area, to Act. Act turns the first word into one
 * host call and reports any exception as a failed Result. Print shows that result, empties the
 * host's queued commands, lists the open views and dumps the current target's messages and control
 * values, formatting grids and trees through Text.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Example
{
    /// <summary>
    /// Plays the host: opens AssetDetailPageApplet on the data file, then takes one action a line
    /// from standard input and prints what it did.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            AppletHost host = new AppletHost(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "AssetManagement.xml"));
            Print(host, null, host.Open("Welririx.AssetManagement.AssetDetailPageApplet"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, so a script can hold
                // comments.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine();
                Console.WriteLine("> " + line);
                string area = null;
                if (line.StartsWith("@"))
                {
                    // For "@Detail call Save", area becomes "Detail" and line becomes "call Save";
                    // a bare "@Detail" leaves an empty line, which Act reports as a failure.
                    area = line.Split(' ')[0].Substring(1);
                    line = line.Substring(area.Length + 1).Trim();
                }
                // The target is chosen when the line runs, so an open modal takes the action ahead
                // of any named area.
                Print(host, area, Act(host, host.Target(area), line));
            }
            return 0;
        }

        /// <summary>set CONTROL [VALUE] | call METHOD [ARG...] | cancel | rearrange GRID KEY...</summary>
        private static Result Act(AppletHost host, VisualApplet target, string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    // Splitting into at most three parts keeps the value's inner spaces, as in
                    // "set Title Main page"; "set Due" passes "", which a date box takes as no
                    // date.
                    case "set": return host.SetControl(target, words[1], line.Split(new[] { ' ' }, 3).ElementAtOrDefault(2) ?? "");
                    // Arguments stay text here; the host converts them to the method's parameter
                    // types.
                    case "call": return host.Raise(target, words[1], words.Skip(2).ToArray());
                    case "cancel": return host.Cancel();
                    case "rearrange": return host.Rearrange(target, words[1], words.Skip(2).ToArray());
                    default: return Result.Failure("unknown action: " + words[0]);
                }
            }
            catch (Exception e)
            {
                // A missing word, such as "call" with no method, throws IndexOutOfRangeException;
                // it lands here, so the loop keeps reading.
                return Result.Failure(e.GetType().Name + ": " + e.Message);
            }
        }

        private static void Print(AppletHost host, string area, Result result)
        {
            Console.WriteLine("result: " + result);
            foreach (object command in host.Commands) Console.WriteLine("command: " + command);
            // Clearing after printing shows each queued command once.
            host.Commands.Clear();
            Console.WriteLine("view: main " + Name(host.Main));
            foreach (var view in host.AreaViews) Console.WriteLine("view: @" + view.Key + " " + Path.GetFileName(view.Value));
            foreach (VisualApplet modal in host.Modals) Console.WriteLine("view: modal " + Name(modal));
            // The target is found again after the action, so a modal that the action opened or
            // closed changes which controls are listed.
            VisualApplet shown = host.Target(area);
            Console.WriteLine("controls of " + shown.GetType().Name + ":");
            foreach (string message in shown.VContext.Messages) Console.WriteLine("  message: " + message);
            foreach (DictionaryEntry value in shown.VContext.ControlValues) Console.WriteLine("  " + value.Key + " = " + Text(value.Value));
        }

        private static string Name(VisualApplet applet)
        {
            // With no view URL, GetFileName returns null and "(no view)" is shown; the title is
            // added only when set.
            return applet.GetType().Name + " " + (Path.GetFileName(applet.VContext.ViewUrl) ?? "(no view)")
                + (applet.VContext.TabTitle != null ? " \"" + applet.VContext.TabTitle + "\"" : "");
        }

        private static string Text(object value)
        {
            GridState grid = value as GridState;
            // A grid prints one row per line, marks selected rows with "*" and joins cells as
            // Column=Value with " | ".
            if (grid != null)
                return string.Concat(grid.Rows.Select(row => "\n    " + (grid.SelectedRows.Contains(row) ? "* " : "  ")
                    + string.Join(" | ", row.Cells.Select(cell => cell.Column + "=" + cell.Value))));
            // A tree shows only the id of the node that was acted on.
            if (value is TreeSelectionState) return ((TreeSelectionState)value).ActionNodeId;
            return GridState.Text(value);
        }
    }
}
