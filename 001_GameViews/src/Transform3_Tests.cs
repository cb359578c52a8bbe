/*
 * Checks the Transform3 type, which holds a translation, a rotation and a uniform scale, against
 * Unity's Matrix4x4 and Quaternion math. TestAwake runs the checks in a fixed order; an NUnit
 * assertion failure throws, which ends the sequence before Succeed is reached. Several checks
 * share GenerateTestTransforms, which yields eight transforms. Most expected values come from
 * Matrix4x4.TRS, with the single scale spread across a Vector3.
 */
using NUnit.Framework;
using U3D.Threading;
using UnityEngine;
using System;
using System.Collections.Generic;

public class Transform3_Tests : Testomatic.Test
{
    /// <summary>
    /// Succeed is reached only when every check before it returns without an assertion throwing.
    /// </summary>
    protected override void TestAwake()
    {
        TestIdentity();
        TestCreate();
        TestVectorMultiplyOperator();
        TestTransformMultiplyOperator();
        TestForwardUpAndRight ();
        TestEquality ();
        TestRemoveTranslation ();
        TestTransformVectorAndPoint ();
        TestToMatrix4x4();
        Succeed();
    }

    private void TestIdentity()
    {
        Transform3 t = Transform3.identity;
        Assert.AreEqual(t.translation, Vector3.zero);
        Assert.AreEqual(t.rotation, Quaternion.identity);
        Assert.AreEqual(t.scale, 1.0f);

        Assert.AreEqual(t, Transform3.identity);
        // Composing identity with itself, and inverting it, must both give identity back.
        Assert.AreEqual(t, t * t);
        Assert.AreEqual(t, t.Inverse());
    }

    /// <summary>
    /// Each factory sets only its own components and leaves the rest at identity values: zero
    /// translation, identity rotation and scale 1.
    /// </summary>
    private void TestCreate()
    {
        Vector3 translation = new Vector3(1.0f, 4.0f, 5.0f);
        Quaternion rotation = Quaternion.AngleAxis(65.0f, Vector3.right);
        float scale = 4.5f;

        Transform3 testTranslation = Transform3.Translation(translation);
        Assert.AreEqual(testTranslation.translation, translation);
        Assert.AreEqual(testTranslation.rotation, Quaternion.identity);
        Assert.AreEqual(testTranslation.scale, 1.0f);

        Transform3 testRotation = Transform3.Rotation(rotation);
        Assert.AreEqual(testRotation.translation, Vector3.zero);
        Assert.AreEqual(testRotation.rotation, rotation);
        Assert.AreEqual(testRotation.scale, 1.0f);

        Transform3 testScale = Transform3.Scale(scale);
        Assert.AreEqual(testScale.translation, Vector3.zero);
        Assert.AreEqual(testScale.rotation, Quaternion.identity);
        Assert.AreEqual(testScale.scale, scale);

        Transform3 testTR = Transform3.TR(translation, rotation);
        Assert.AreEqual(testTR.translation, translation);
        Assert.AreEqual(testTR.rotation, rotation);
        Assert.AreEqual(testTR.scale, 1.0f);

        Transform3 testTRS = Transform3.TRS(translation, rotation, scale);
        Assert.AreEqual(testTRS.translation, translation);
        Assert.AreEqual(testTRS.rotation, rotation);
        Assert.AreEqual(testTRS.scale, scale);

        // old constructor
        Transform3 testConstructor = new Transform3();
        // The parameterless constructor leaves every field zero, including an all-zero quaternion
        // and scale 0, so it does not equal Transform3.identity.
        Assert.AreEqual(testConstructor.translation, Vector3.zero);
        Assert.AreEqual(testConstructor.rotation, new Quaternion(0.0f, 0.0f, 0.0f, 0.0f));
        Assert.AreEqual(testConstructor.scale, 0.0f);

        Transform3 testConstructor2 = new Transform3(translation, rotation, scale);
        Assert.AreEqual(testConstructor2.translation, translation);
        Assert.AreEqual(testConstructor2.rotation, rotation);
        Assert.AreEqual(testConstructor2.scale, scale);
    }

    private void TestVectorMultiplyOperator()
    {
        // Because v is the origin, the rotation and scale assertions compare zero results, and the
        // translation assertion reduces to the result equalling translation itself.
        Vector3 v = new Vector3(0.0f, 0.0f, 0.0f);
        Vector3 translation = new Vector3(8.0f, 4.0f, 2.0f);
        Quaternion rotation = Quaternion.AngleAxis(90.0f, Vector3.up);
        float scale = 2.0f;
        Assert.AreEqual(Transform3.Translation(translation) * v, v + translation);
        Assert.AreEqual(Transform3.Rotation(rotation) * v, rotation * v);
        Assert.AreEqual(Transform3.Scale(scale) * v, scale * v);

        // Matrix4x4.TRS takes a per-axis scale, so the uniform scale is multiplied by Vector3.one.
        // For example, 2 becomes (2, 2, 2).
        Matrix4x4 expected = Matrix4x4.TRS(translation, rotation, scale * Vector3.one);
        Transform3 t = Transform3.TRS(translation, rotation, scale);

        Assert.AreEqual(expected, t.ToMatrix4x4());

        // The matrix product of v taken as a point must match the Transform3 operator applied to
        // v.
        Vector3 expectedPoint = (expected * v.ToPoint4());
        Vector3 actualPoint = t * v;
        Assert.AreEqual(expectedPoint, actualPoint);
    }

    private void TestTransformMultiplyOperator()
    {
        Vector3 t1 = new Vector3(1.0f, 4.0f, 5.0f);
        Quaternion r1 = Quaternion.AngleAxis(120.0f, Vector3.right);
        float s1 = 2.0f;

        Vector3 t2 = new Vector3(3.0f, 2.0f, 4.0f);
        Quaternion r2 = Quaternion.AngleAxis(110.0f, Vector3.up);
        float s2 = 5.0f;

        Transform3 transform1 = Transform3.TRS(t1, r1, s1);
        Transform3 transform2 = Transform3.TRS(t2, r2, s2);

        Matrix4x4 m1 = transform1.ToMatrix4x4();
        Matrix4x4 m2 = transform2.ToMatrix4x4();

        // Composition is checked against the matrix product in the same order, so transform1 *
        // transform2 must match m1 * m2.
        Transform3 test = transform1 * transform2;
        Matrix4x4 testm4 = test.ToMatrix4x4();

        Matrix4x4 expected = m1 * m2;
        // Approximate comparison is used because composing rotations and scales accumulates float
        // rounding that exact equality would reject.
        Assert.True(Utils.Approx.Equals(testm4, expected));

        // The reversed order must match m2 * m1. The two rotations are about different axes, so
        // this order gives a different result from the first case.
        Transform3 invertedTest = transform2 * transform1;
        Matrix4x4 invertedTestm4 = invertedTest.ToMatrix4x4();

        Matrix4x4 invertedExpected = m2 * m1;
        Assert.True(Utils.Approx.Equals(invertedTestm4, invertedExpected));
    }

    private void TestForwardUpAndRight()
    {
        var transforms = GenerateTestTransforms();
        foreach (Transform3 t in transforms)
        {
            // Each basis vector must be the rotation applied to the matching Unity axis;
            // translation and scale play no part.
            Assert.AreEqual(t.forward, t.rotation * Vector3.forward);
            Assert.AreEqual(t.up, t.rotation * Vector3.up);
            Assert.AreEqual(t.right, t.rotation * Vector3.right);
        }
    }

    private void TestEquality()
    {
        var transforms = GenerateTestTransforms();
        for (int i = 0; i < transforms.Length; i++)
        {
            for (int j = 0; j < transforms.Length; j++)
            {
                // The eight generated transforms differ pairwise in at least one component, so
                // only the diagonal i == j may compare equal.
                bool expectedEquals = i == j;
                bool actualEquals = transforms[i] == transforms[j];
                Assert.AreEqual(expectedEquals, actualEquals);

                bool actualNotEquals = transforms[i] != transforms[j];
                // The != operator must always give the opposite of ==.
                Assert.AreNotEqual(actualEquals, actualNotEquals);

                int actualHashCode1 = transforms[i].GetHashCode();
                int actualHashCode2 = transforms[j].GetHashCode();
                bool actualHashCodesMatch = actualHashCode1 == actualHashCode2;
                // Hash codes must match exactly when the transforms are equal. This also requires
                // the eight distinct transforms to hash differently from one another.
                Assert.AreEqual(actualHashCodesMatch, actualEquals);
            }
        }
    }

    private void TestRemoveTranslation()
    {
        var transforms = GenerateTestTransforms();
        foreach (Transform3 t in transforms)
        {
            // t is compared with its value from before the call, to show that WithoutTranslation
            // returns a new result rather than changing t.
            Transform3 copyOfT = t;
            Transform3 translationless = t.WithoutTranslation();
            Assert.AreEqual(t, copyOfT);
            Assert.AreEqual(translationless.translation, Vector3.zero);
            Assert.AreEqual(translationless.rotation, copyOfT.rotation);
            Assert.AreEqual(translationless.scale, copyOfT.scale);
        }
    }

    private void TestInverse()
    {
        var transforms = GenerateTestTransforms();
        foreach (Transform3 t in transforms)
        {
            Transform3 copyOfT = t;
            Transform3 inverted = t.Inverse();
            Assert.AreEqual(t, copyOfT);
            Assert.IsTrue(Utils.Approx.Equals(inverted * t, Transform3.identity));
            Assert.IsTrue(Utils.Approx.Equals(t * inverted, Transform3.identity));

            // let's test that the internal inverter works too
            Transform3 f = t;
            f.Invert();
            Assert.AreEqual(inverted, f);
        }
    }

    private void TestTransformVectorAndPoint()
    {
        var transforms = GenerateTestTransforms();
        // The set covers the origin, each unit axis, a uniform vector and an asymmetric one, so
        // axis mix-ups show up.
        var testVectors = new Vector3[6]
        {
            Vector3.zero,
            Vector3.forward,
            Vector3.up,
            Vector3.right,
            Vector3.one,
            new Vector3(1.0f, 2.0f, 3.0f)
        };
        foreach (Transform3 t in transforms)
        {
            // because that's how the specific matrix TRS to vector mapping works
            Matrix4x4 m = Matrix4x4.TRS(t.translation, t.rotation, t.scale * Vector3.one);
            // Each vector is checked both as a direction and as a point. Each result is compared
            // with the matrix product of the matching 4-component form.
            foreach (Vector3 v in testVectors)
            {
                Vector4 v4 = v.ToVector4();
                Vector4 p4 = v.ToPoint4();

                Vector3 expectedDirection = m * v4;
                Vector3 expectedPoint = m * p4;

                Vector3 actualDirection = t.TransformDirection(v);
                Vector3 actualPoint = t.TransformPoint(v);

                // Tolerance is needed because the 45-degree rotation produces irrational
                // components that the matrix path and the quaternion path round differently.
                Assert.IsTrue(Utils.Approx.Equals(actualDirection, expectedDirection));
                Assert.IsTrue(Utils.Approx.Equals(actualPoint, expectedPoint));
            }
        }
    }

    private void TestToMatrix4x4()
    {
        var transforms = GenerateTestTransforms();
        foreach (Transform3 t in transforms)
        {
            // because this order is how the Transform3 ToMatrix4x4 operator works
            Matrix4x4 expected = Matrix4x4.TRS(t.translation, t.rotation, t.scale * Vector3.one);
            // Unlike the transform and vector products, this comparison is exact, so ToMatrix4x4
            // must build the same floats as Matrix4x4.TRS.
            Assert.AreEqual(t.ToMatrix4x4(), expected);
        }
    }

    // helpers

    static Transform3[] GenerateTestTransforms()
    {
        // Builds every combination of 2 translations, 2 rotations and 2 scales, giving 8
        // transforms. The loops nest translation outermost and scale innermost, so index 0 is (up,
        // identity, 1) and index 1 is (up, identity, 3.25).
        var translations = new List<Vector3>()
        {
            Vector3.up,
            new Vector3(0.0f, 1.0f, 2.0f)
        };
        var rotations = new List<Quaternion>()
        {
            Quaternion.identity,
            Quaternion.AngleAxis(45.0f, Vector3.up)
        };
        var scales = new List<float>()
        {
            1.0f, 3.25f
        };

        // The array order follows the loop nesting, which the index-based equality checks rely on
        // only for telling pairs apart.
        var transforms = new List<Transform3>();
        foreach (Vector3 t in translations)
            foreach (Quaternion r in rotations)
                foreach (float s in scales)
                    transforms.Add(Transform3.TRS(t, r, s));

        return transforms.ToArray();
    }
}
