using System;
using System.IO;
using belmeza.client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One client window for all tests, its data folder a new temporary one.
/// </summary>
static class Client
{
    public static readonly form1 F;

    static Client()
    {
        AppState.path = Path.Combine(Path.GetTempPath(), "belmeza-" + Guid.NewGuid().ToString("N")) + "/";
        F = new form1();
    }

    public static string Put(string name, string text)
    {
        RecordFields.WriteText(text, name);
        return RecordFields.filepath(name);
    }
}
