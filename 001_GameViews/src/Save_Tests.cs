/*
 * Round-trips values through Save.DoSave into a byte array and back through Save.DoLoad, covering
 * primitives, a List, a HashSet and types implementing Save.ICustomSave. The custom types shift
 * values by different amounts on save and on load. Each loaded result therefore shows exactly
 * which fields passed through OnSaveOrLoad in each direction, including a nested custom object.
 * The last case also loads into an existing instance with DoLoadToInstance.
 */
using NUnit.Framework;
using System;
using System.Collections.Generic;

using static Utils;

public class Save_Tests : Testomatic.Test
{
    protected override void TestAwake()
    {
        TestPrimitives();
        TestContainers();
        TestCustomSaves();
        
        Succeed();
    }

    /// <summary>
    /// Only equality after the round trip is checked, not the byte layout.
    /// </summary>
    void TestPrimitive<PrimType> (PrimType testValue)
    {
        byte[] saveData = Save.DoSave(testValue);
        Assert.NotNull(saveData);
        
        PrimType loadedValue = Save.DoLoad<PrimType>(saveData);
        Assert.AreEqual(testValue, loadedValue);
    }

    void TestPrimitives()
    {
        TestPrimitive<bool>(false);
        TestPrimitive<bool>(true);
        TestPrimitive<int>(42);
        TestPrimitive<int>(-42);
        TestPrimitive<uint>(101);
        TestPrimitive<byte>(42);
        TestPrimitive<float>(1.5f);
        TestPrimitive<double>(2.45);
    }

    /// <summary>
    /// Elements are compared pairwise in enumeration order and the lengths must match, so the
    /// loaded container has to enumerate in the same order as the original.
    /// </summary>
    void TestContainer<ContainerType, ElementType>(ContainerType testValue) where ContainerType : IEnumerable<ElementType>
    {
        byte[] saveData = Save.DoSave(testValue);

        ContainerType loadedValue = Save.DoLoad<ContainerType>(saveData);
        Assert.NotNull(loadedValue);

        var iter1 = testValue.GetEnumerator();
        var iter2 = loadedValue.GetEnumerator();
        while (true)
        {
            bool hasNext1 = iter1.MoveNext();
            bool hasNext2 = iter2.MoveNext();
            Assert.AreEqual(hasNext1, hasNext2);
            if (!hasNext1)
                break;

            Assert.AreEqual(iter1.Current, iter2.Current);
        }
    }

    void TestContainers()
    {
        TestContainer<List<int>, int>(new List<int>{42, 21, 256});
        var set = new HashSet<float>();
        set.Add(4f);
        set.Add(-100f);
        set.Add(12f);
        TestContainer<HashSet<float>, float>(set);
    }

    /// <summary>
    /// Only value0, value1 and the nested object are written and read; value2 is left out of
    /// OnSaveOrLoad, so a load keeps whatever the instance already held.
    /// </summary>
    class TestCustomSaveType : Save.ICustomSave
    {
        int _value0;
        int _value1;
        int _value2;
        NestedCustomSaveType _nestedCustomSaveType;

        /// <summary>
        /// Int32.MaxValue marks the fields that a load did not set.
        /// </summary>
        public TestCustomSaveType()
        {
            _value0 = Int32.MaxValue;
            _value1 = Int32.MaxValue;
            _value2 = Int32.MaxValue;
            _nestedCustomSaveType = new NestedCustomSaveType();
        }

        public TestCustomSaveType(int value0, int value1, int value2, int nestedValue)
        {
            _value0 = value0;
            _value1 = value1;
            _value2 = value2;
            _nestedCustomSaveType = new NestedCustomSaveType(nestedValue);
        }

        public int value0 { get { return _value0; } }
        public int value1 { get { return _value1; } }
        public int value2 { get { return _value2; } }
        public int nestedValue { get { return _nestedCustomSaveType.value; } }

        public void OnSaveOrLoad(ref Newtonsoft.Json.Linq.JToken saveData, Save.Operation operation)
        {
            Save.DoSaveOrLoadFor<int>(ref _value0, saveData, "value0", operation);

            if (operation == Save.Operation.Save)
            {
                // The value is saved as value1 + 1 and raised by 2 again on load, so a round trip
                // adds 3: 4 becomes 5 in the data and 7 after loading.
                Save.DoSaveFor(value1 + 1, saveData, "value1");
            }
            else
            {
                Assert.AreEqual(Save.Operation.Load, operation);
                Save.DoLoadFor(ref _value1, saveData, "value1");
                _value1 += 2;
            }

            // The nested object is stored under the key nestedValue and reads and writes its own
            // field in its own OnSaveOrLoad.
            Save.DoSaveOrLoadFor(ref _nestedCustomSaveType, saveData, "nestedValue", operation);
        }
    }

    class NestedCustomSaveType : Save.ICustomSave
    {
        int _value;

        public NestedCustomSaveType()
        {
            _value = Int32.MaxValue;
        }

        public NestedCustomSaveType(int value)
        {
            _value = value;
        }

        public int value { get { return _value; } }

        public void OnSaveOrLoad(ref Newtonsoft.Json.Linq.JToken saveData, Save.Operation operation)
        {
            if (operation == Save.Operation.Save)
            {
                // The value is stored under the key bob as value + 2 and raised by 3 on load, so
                // the nested value gains 5: 204 is saved as 206 and loads as 209.
                Save.DoSaveFor(value + 2, saveData, "bob");
            }
            else
            {
                Assert.AreEqual(Save.Operation.Load, operation);
                Save.DoLoadFor(ref _value, saveData, "bob");
                _value += 3;
            }
        }
    }

    void TestCustomSaves()
    {
        var testValue0 = 42;
        var testValue1 = 4;
        var testValue2 = -101;
        var nestedValue = 204;

        var originalInstance = new TestCustomSaveType(testValue0, testValue1, testValue2, nestedValue);

        Assert.AreEqual(testValue0, originalInstance.value0);
        Assert.AreEqual(testValue1, originalInstance.value1);
        Assert.AreEqual(testValue2, originalInstance.value2);
        Assert.AreEqual(nestedValue, originalInstance.nestedValue);

        byte[] saveData = Save.DoSave(originalInstance);

        var loadedInstance = Save.DoLoad<TestCustomSaveType>(saveData);
        Assert.AreEqual(originalInstance.value0, loadedInstance.value0);
        Assert.AreEqual(originalInstance.value1 + 3, loadedInstance.value1);
        // value2 is never saved, so the expected value is the Int32.MaxValue that the
        // parameterless constructor sets.
        Assert.AreEqual(Int32.MaxValue, loadedInstance.value2);
        Assert.AreEqual(originalInstance.nestedValue + 5, loadedInstance.nestedValue);

        // This starts from the sentinel instance; DoLoadToInstance must give the same results as
        // DoLoad, with value2 still at the sentinel.
        var loadIntoInstance = new TestCustomSaveType();

        Save.DoLoadToInstance(ref loadIntoInstance, saveData);
        Assert.AreEqual(originalInstance.value0, loadIntoInstance.value0);
        Assert.AreEqual(originalInstance.value1 + 3, loadIntoInstance.value1);
        Assert.AreEqual(Int32.MaxValue, loadIntoInstance.value2);
        Assert.AreEqual(originalInstance.nestedValue + 5, loadIntoInstance.nestedValue);
    }
}
