using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using OSIsoft.AF.Diagnostics.Properties;
using Microsoft.Diagnostics.Tracing.Parsers;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Groups trace lines into PD as first id → second id → timestamp → list of messages, where
    /// each message is its first line followed by its continuation lines.
    /// </summary>
    public class TraceParser
    {
        public string[] InitInfo;
        private int _lineCount;

        public int LineCount
        {
            get
            {
                return _lineCount;
            }
        }

        /// <summary>
        /// This is the constructor of the TracParser that is a wrapper around the array of strings.
        /// </summary>
        /// <param name="_filepath"></param>
        public TraceParser(string _filepath) : this(File.ReadAllLines(_filepath))
        {
        }

        /// <summary>
        /// Despite the outer/inner naming in the code below, the outer key is the first number in
        /// "[a:b]" and the inner key is the second; ViewerPage reads them as PID then TID.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<DateTime, List<List<string>>>>> PD = new Dictionary<string, Dictionary<string, Dictionary<DateTime, List<List<string>>>>>();
        private String[] fp = new string[2];

        /// <summary>
        /// The is the real constructor of the TrcaeParser past the filename.  It takes in the lines that a use
        /// either read or has in an IEnumerable of strings.
        /// </summary>
        public TraceParser(string[] Lines)
        {

            _lineCount = Lines.Length;

            // The first two lines are kept as header lines; fewer than two throws
            // IndexOutOfRangeException.
            InitInfo = new string[] { Lines[0], Lines[1] };

            int linenum = Lines.Count();
            string[][] sigma = new string[linenum][];

            for (int i = 0; i < linenum; i++)
            {
                sigma[i] = new string[3];
            }

            string[] delim = new String[] { " [", "]: " };

            // Lines starting with a date are split into timestamp, ids and text; all others are kept whole
            for (int i = 0; i < linenum; i++)
            {
                // A '-' at index 4 marks a line that starts with a year such as "2019-". Only
                // these lines are split, at most 3 ways, on " [" and "]: ".
                if (Lines[i].IndexOf('-') == 4)
                {
                    sigma[i] = Lines[i].Split(delim, 3, StringSplitOptions.None);
                }
                else
                {
                    sigma[i][0] = Lines[i];
                }
            }

            string[] seg;
            for (int i = 0; i < linenum; i++)
            {

                // If line starts with a timestamp, e.g. "2019-01-01 12:00:00.000 [8712:5]: "
                if (sigma[i][0].IndexOf('-') == 4)
                {
                    seg = sigma[i];

                    // For "8712:5" this gives "8712". A form like "anc(8712)" is reduced to the
                    // text inside the parentheses.
                    string tid = seg[1].Split(new char[] { ':' })[0];

                    // Handle if split is ANCESTOR(parent)/CHILDPID
                    if (tid.Contains('('))
                    {
                        tid = tid.Substring(tid.IndexOf('(') + 1, (tid.IndexOf(')') - tid.IndexOf('(') - 1));
                    }

                    string pid = seg[1].Split(new char[] { ':' })[1];
                    // Uses the current culture; a malformed timestamp throws, and the caller
                    // reports it as a failed parse. Two messages with the same timestamp share one
                    // list.
                    DateTime dt = DateTime.Parse(seg[0]);
                    List<string> text = new List<string>();

                    // seg[2] is missing if the line has no "]: ", and that throws here.
                    text.Add(seg[2]);

                    if (PD.ContainsKey(tid))
                    {
                        if (PD[tid].ContainsKey(pid))
                        {
                            if (PD[tid][pid].ContainsKey(dt))
                                PD[tid][pid][dt].Add(text);
                            else
                            {
                                List<List<string>> pls = new List<List<string>>();
                                pls.Add(text);
                                PD[tid][pid].Add(dt, pls);
                            }
                        }
                        else
                        {
                            //tid present, pid not present
                            Dictionary<DateTime, List<List<string>>> tempDict2 = new Dictionary<DateTime, List<List<string>>>();
                            PD[tid].Add(pid, tempDict2);
                            List<List<string>> pls = new List<List<string>>();
                            pls.Add(text);
                            PD[tid][pid].Add(dt, pls);
                        }
                    }
                    else
                    {
                        //tid not present, pid not present
                        Dictionary<string, Dictionary<DateTime, List<List<string>>>> tempDict = new Dictionary<string, Dictionary<DateTime, List<List<string>>>>();
                        PD.Add(tid, tempDict);
                        Dictionary<DateTime, List<List<string>>> tempDict2 = new Dictionary<DateTime, List<List<string>>>();
                        PD[tid].Add(pid, tempDict2);
                        List<List<string>> pls = new List<List<string>>();
                        pls.Add(text);
                        PD[tid][pid].Add(dt, pls);
                    }

                    // Following lines without a timestamp belong to this message
                    while (i + 1 < linenum && sigma[i + 1][0].IndexOf('-') != 4)
                    {
                        // IndexOf compares by reference, so it finds this exact list even when
                        // another message at the same timestamp has the same text.
                        int indexOfSublist = PD[tid][pid][dt].IndexOf(text);
                        PD[tid][pid][dt][indexOfSublist].Add(sigma[i + 1][0]);
                        i++;
                    }
                }
            }
        }
    }
}
