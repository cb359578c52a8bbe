using NUnit.Framework;
using U3D.Threading;
using UnityEngine;
using System;
using System.Collections.Generic;
using static Utils;

/// <summary>
/// Each test turns on debugTestModeEnabled and turns it off in finally, so a failed assert doesn't
/// leave it on for code that runs later.
/// </summary>
public class UserDataUtils_Tests : Testomatic.Test
{
    protected override void TestUpdate()
    {
        // This runs first because it asserts that the store starts with zero locations, and
        // TestSearchingLocations writes entries without resetting.
        TestReadingAndWritingData();

        TestSearchingLocations();
        TestReadWriteInt();
        TestReadWriteFloat();
        TestReadDataBackFromFile();

        TestAsyncSave();
        Succeed();
    }

    void TestReadingAndWritingData()
    {
        try
        {
            // before even starting, let's check no entries
            Utils.UserData.debugTestModeEnabled = true;

            string hello = "Bob";
            string goodbye = "Bill";

            // existence
            Assert.False(Utils.UserData.Exists(hello));
            Assert.False(Utils.UserData.Exists(goodbye));

            // attempted reads
            Assert.AreEqual(Utils.UserData.ReadBytes(hello), null);
            Assert.AreEqual(Utils.UserData.ReadBytes(goodbye), null);

            // locations
            Assert.AreEqual(Utils.UserData.locations.Length, 0);

            string helloWorld = "Hello World";
            string goodbyeDreams = "Goodbye Dreams";

            // let's write a string
            Utils.UserData.WriteString(hello, helloWorld);

            // existence
            Assert.True(Utils.UserData.Exists(hello));
            Assert.False(Utils.UserData.Exists(goodbye));

            // verify the read and write
            Assert.AreEqual(Utils.UserData.ReadString(hello), helloWorld);
            Assert.AreEqual(Utils.UserData.ReadString(goodbye), null);

            // there should now be one location
            Assert.AreEqual(Utils.UserData.locations.Length, 1);
            Assert.True(Utils.UserData.locations.Contains(hello));

            // let's write another string
            Utils.UserData.WriteString(goodbye, goodbyeDreams);

            // existence
            Assert.True(Utils.UserData.Exists(hello));
            Assert.True(Utils.UserData.Exists(goodbye));

            // verify the read and write
            Assert.AreEqual(Utils.UserData.ReadString(hello), helloWorld);
            Assert.AreEqual(Utils.UserData.ReadString(goodbye), goodbyeDreams);

            // there should now be two locations
            Assert.AreEqual(Utils.UserData.locations.Length, 2);
            Assert.True(Utils.UserData.locations.Contains(hello));
            Assert.True(Utils.UserData.locations.Contains(goodbye));

            // let's remove the first entry
            Utils.UserData.RemoveEntry(hello);

            // existence
            Assert.False(Utils.UserData.Exists(hello));
            Assert.True(Utils.UserData.Exists(goodbye));

            // verify the read and write
            Assert.AreEqual(Utils.UserData.ReadString(hello), null);
            Assert.AreEqual(Utils.UserData.ReadString(goodbye), goodbyeDreams);

            // there should now be one location
            Assert.AreEqual(Utils.UserData.locations.Length, 1);
            Assert.True(Utils.UserData.locations.Contains(goodbye));

            // now to reset, and check there's no entry
            Utils.UserData.Reset();
            Assert.AreEqual(Utils.UserData.locations.Length, 0);
        }
        finally
        {
            Utils.UserData.debugTestModeEnabled = false;
        }
    }

    void TestSearchingLocations()
    {
        try
        {
            Utils.UserData.debugTestModeEnabled = true;

            string someString = "A lovely string.";

            // directory structure
            // Bob/
            //      bob1
            //      bob2
            //      bob3
            //      hello
            //
            // Bill/
            //      bob1
            //      bill1
            //      bil22
            // 
            //      Tony/
            //          tony1
            //          tony2
            //
            // Will
            // Trevor

            // ok lets create a whole bunch of files
            var locations = new HashSet<string>
            {
                "Bob/bob1", "Bob/bob2", "Bob/bob3", "Bob/hello",
                "Bill/bob1", "Bill/bill1", "Bill/bil22",
                "Bill/Tony/tony1", "Bill/Tony/tony2",
                "Will", "Trevor"
            };
            foreach (string loc in locations )
                Utils.UserData.WriteString(loc, someString);

            // locations holds exactly the written keys as full paths with '/' separators.
            Assert.True(locations.SetEquals(Utils.UserData.locations)); // let's just double check here

            // let's now do our searches!

            var result1 = Utils.UserData.EntriesMatching("Bob/.*");
            var result1expect = new HashSet<string>()
            {
                "Bob/bob1", "Bob/bob2", "Bob/bob3", "Bob/hello"
            };
            Assert.True(result1expect.SetEquals(result1));

            // too make things fun!
            var result2 = Utils.UserData.EntriesMatching(".*/Tony/.*");
            var result2expect = new HashSet<string>()
            {
                "Bill/Tony/tony1", "Bill/Tony/tony2"
            };
            Assert.True(result2expect.SetEquals(result2));


            // let's now test our directory listings

            // from root
            var result3 = Utils.UserData.DirectoriesInLocation(string.Empty);
            var result3expect = new HashSet<string>()
            {
                "Bill/", "Bob/"
            };
            Assert.True(result3expect.SetEquals(result3));

            // from Bob
            var result4 = Utils.UserData.DirectoriesInLocation("Bob");
            var result4expect = new HashSet<string>()
            {
                // no sub directories
            };
            Assert.True(result4expect.SetEquals(result4));

            // from Bill, including Tony
            var result5 = Utils.UserData.DirectoriesInLocation("Bill");
            var result5expect = new HashSet<string>()
            {
                "Bill/Tony/"
            };
            Assert.True(result5expect.SetEquals(result5));


            // let's now test our entries per directory search

            // from root
            var result6 = Utils.UserData.EntriesInLocation(string.Empty);
            var result6expect = new HashSet<string>()
            {
                "Will", "Trevor"
            };
            Assert.True(result6expect.SetEquals(result6));

            // from Bob
            var result7 = Utils.UserData.EntriesInLocation("Bob");
            var result7expect = new HashSet<string>()
            {
                "Bob/bob1", "Bob/bob2", "Bob/bob3", "Bob/hello"
            };
            Assert.True(result7expect.SetEquals(result7));

            // from Bill
            var result8 = Utils.UserData.EntriesInLocation("Bill");
            var result8expect = new HashSet<string>()
            {
                "Bill/bob1", "Bill/bill1", "Bill/bil22"
            };
            Assert.True(result8expect.SetEquals(result8));

            // form Tony
            var result9 = Utils.UserData.EntriesInLocation("Bill/Tony");
            var result9expect = new HashSet<string>()
            {
                "Bill/Tony/tony1", "Bill/Tony/tony2"
            };
            Assert.True(result9expect.SetEquals(result9));
        }
        finally
        {
            Utils.UserData.debugTestModeEnabled = false;
        }
    }

    void TestReadWriteInt()
    {
        try
        {
            Utils.UserData.debugTestModeEnabled = true;

            // first check no default makes default
            Assert.AreEqual(Utils.UserData.ReadInt("hmmm", 0), 0);
            Assert.AreEqual(Utils.UserData.ReadInt("hmmm", 1), 1);

            // write and check
            string key = "testInt";
            Utils.UserData.WriteInt(key, 2);
            Assert.AreEqual(Utils.UserData.ReadInt(key, 0), 2);
        }
        finally
        {
            Utils.UserData.debugTestModeEnabled = false;
        }
    }

    void TestReadWriteFloat()
    {
        try
        {
            Utils.UserData.debugTestModeEnabled = true;

            // first check no default makes default
            Assert.AreEqual(Utils.UserData.ReadFloat("hmmm", 0.0f), 0.0f);
            Assert.AreEqual(Utils.UserData.ReadFloat("hmmm", 1.0f), 1.0f);

            // write and check
            string key = "testFloat";
            Utils.UserData.WriteFloat(key, 2.0f);
            Assert.AreEqual(Utils.UserData.ReadFloat(key, 0.0f), 2.0f);
        }
        finally
        {
            Utils.UserData.debugTestModeEnabled = false;
        }
    }

    void TestReadDataBackFromFile()
    {
        try
        {
            Utils.UserData.debugTestModeEnabled = true;

            // let's make some data
            string float_id1 = "test";
            string string_id2 = "test2";
            Utils.UserData.WriteFloat(float_id1, 2.0f);
            Utils.UserData.WriteString(string_id2, "Hello Again!");

            // let's now read it back from file
            Utils.UserData.ShutDown();
            // Reads after ShutDown must still return the saved values, which the test expects to
            // be reloaded from file.
            Assert.AreEqual(2.0f, Utils.UserData.ReadFloat(float_id1, 0.0f));
            Assert.AreEqual("Hello Again!", Utils.UserData.ReadString(string_id2));
        }
        finally
        {
            Utils.UserData.debugTestModeEnabled = false;
        }
    }

    /// <summary>
    /// There are no asserts; this passes as long as ten rounds of batched writes, flushes and
    /// resets all run without throwing.
    /// </summary>
    void TestAsyncSave()
    {
        // all this structure we're doing here is to make sure save happens at the right time
        for (int i = 0; i < 10; i++)
        {
            try
            {
                Utils.UserData.debugTestModeEnabled = true;
                // The ten writes that follow are batched until ResumeAutoFlush.
                Utils.UserData.DisableAutoFlush();
                for (int j = 0; j < 10; j++)
                    Utils.UserData.WriteInt(j.ToString(), j);
                Utils.UserData.ResumeAutoFlush(); // this should flush the data to file here
                Utils.UserData.WriteInt("Bob", 1); // this should then copy to the file, overwriting the old
                // Even rounds reset and odd rounds don't, so both paths alternate across the ten
                // rounds.
                if (i % 2 == 0)
                    Utils.UserData.Reset(); // force write the current file
            }
            finally
            {
                Utils.UserData.debugTestModeEnabled = false;
            }
        }
    }

}
