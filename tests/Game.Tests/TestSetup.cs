using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

// The engine stand-in keeps static state (objects, time, PlayerPrefs): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: FailOnLoggedException]

// The engine logs and swallows an exception thrown in a frame, as Unity does; a test in which one
// was thrown fails.
public class FailOnLoggedExceptionAttribute : BeforeAfterTestAttribute
{
    static readonly List<string> s_Thrown = new List<string>();

    static FailOnLoggedExceptionAttribute()
    {
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception)
                s_Thrown.Add(condition);
        };
    }

    public override void Before(MethodInfo methodUnderTest)
    {
        s_Thrown.Clear();
    }

    public override void After(MethodInfo methodUnderTest)
    {
        Assert.Empty(s_Thrown);
    }
}
