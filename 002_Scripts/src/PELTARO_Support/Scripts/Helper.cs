/*
 * Static utilities for case-insensitive enum parsing, recursive directory copying,
 * order-independent sequence comparison, and an Info.plist edit that adds an App Transport
 * Security exception.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;

namespace PELTARO
{
    public class Helper
    {
        //---------------------------------------------------------
        public static T ParseEnum<T>(string value)
        {
            // ignoreCase is true, so "abc" matches a member named Abc; a name that matches no
            // member makes Enum.Parse throw.
            return (T)System.Enum.Parse(typeof(T), value, true);
        }

        //---------------------------------------------------------
        public static void CopyDirectory(string Src, string Dst)
        {
            // Dst must be non-empty; the trailing separator lets file names be appended to it
            // directly.
            if (Dst[Dst.Length - 1] != Path.DirectorySeparatorChar)
            {
                Dst += Path.DirectorySeparatorChar;
            }

            if (!Directory.Exists(Dst))
            {
                Directory.CreateDirectory(Dst);
            }

            string[] fileList = Directory.GetFileSystemEntries(Src);

            foreach (string file in fileList)
            {
                // Subdirectories recurse under the same name inside Dst, so the whole tree is
                // mirrored, and File.Copy overwrites existing files because its third argument is
                // true.
                if (Directory.Exists(file))
                {
                    CopyDirectory(file, Dst + Path.GetFileName(file));
                }
                else
                {
                    File.Copy(file, Dst + Path.GetFileName(file), true);
                }
            }
        }

        public static bool ScrambledEquals<T>(IEnumerable<T> list1, IEnumerable<T> list2)
        {
            // Counts occurrences in list1 and subtracts those in list2, so [a,b,a] and [a,a,b]
            // match but [a,b] and [a,a,b] do not, because a ends at -1.
            var cnt = new Dictionary<T, int>();

            foreach (T s in list1)
            {
                if (cnt.ContainsKey(s))
                {
                    cnt[s]++;
                }
                else
                {
                    cnt.Add(s, 1);
                }
            }

            foreach (T s in list2)
            {
                if (cnt.ContainsKey(s))
                {
                    cnt[s]--;
                }
                else
                {
                    return false;
                }
            }

            return cnt.Values.All(c => c == 0);
        }

        public static void EnableAdOniOS9(string pathToBuiltProject)
        {
            string plistPath = System.IO.Path.Combine(pathToBuiltProject, "Info.plist");

            Hashtable dict = new Hashtable();

            // Only a plist that parses is edited, and an existing NSAppTransportSecurity entry is
            // left unchanged with nothing written.
            if (PListManager.ParsePListFile(plistPath, ref dict))
            {
                //If the Built do not have NSAppTransportSecurity key, we should add it!
                if (!dict.ContainsKey("NSAppTransportSecurity"))
                {
                    // create NSAppTransportSecurity and NSAllowsArbitraryLoads keys
                    Hashtable transportSecurity = new Hashtable();
                    transportSecurity.Add("NSAllowsArbitraryLoads", true);
                    dict.Add("NSAppTransportSecurity", transportSecurity);

                    PListManager.SavePlistToFile(plistPath, dict);
                }
            }
        }
    }
}
