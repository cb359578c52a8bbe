/*
 * Checks that a Vector2's ToString output, here "(3.0, -5.4)", parses back through
 * Maths.Vector2FromString to an equal vector.
 */
using NUnit.Framework;
using UnityEngine;
using static Utils;

public class Vector2Utils_Tests : Testomatic.Test
{
    protected override void TestStart()
    {
        Vector2 o = new Vector2 (3.0f, -5.4f);
        string s = o.ToString ();
        Assert.AreEqual (s, "(3.0, -5.4)");
        Vector2 p = Maths.Vector2FromString (s);
        Assert.AreEqual (o, p);

        Succeed ();
    }
}
