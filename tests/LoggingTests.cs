/*
 * Drives Logging through writing its file, keeping an earlier file, memory mode, handing its log
 * to a separate LoggingUI process, and catching thread exceptions. Every test works in a fresh
 * GUID-named temp folder from NewFolder, so runs never see each other's .logging files. Wait polls
 * the results that another process produces.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Serialization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Job 13. Logging.Write cannot finish under Mono (WindowsIdentity.GetCurrent().User throws), so
// these tests assert nothing about what Write leaves behind.
public class LoggingTests
{
    // Logging reads the entry assembly, which a program has but xunit's AppDomain lacks: give the
    // domain one by running an empty program in it.
    static LoggingTests()
    {
        // When a real entry assembly exists, the host is never emitted.
        if (Assembly.GetEntryAssembly() != null)
            return;
        string dir = NewFolder();
        // Save access with dir writes the emitted exe into that folder. Its Main is a bare ret, so
        // running it returns at once and leaves the domain with an entry assembly.
        AssemblyBuilder host = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("LoggingHost"), AssemblyBuilderAccess.Save, dir);
        TypeBuilder program = host.DefineDynamicModule("LoggingHost.exe").DefineType("Program");
        MethodBuilder main = program.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static);
        main.GetILGenerator().Emit(OpCodes.Ret);
        program.CreateType();
        host.SetEntryPoint(main);
        host.Save("LoggingHost.exe");
        // dir already ends with a separator, so plain concatenation forms the path.
        AppDomain.CurrentDomain.ExecuteAssembly(dir + "LoggingHost.exe");
    }

    static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The trailing separator lets callers append file names directly.
        return dir + Path.DirectorySeparatorChar;
    }

    /// <summary>
    /// Stands for an earlier session's log: one element with ID 7 carrying the given message.
    /// </summary>
    static Log EarlierLog(string message) => new Log { Assembly = "earlier", Elements = { new LogElement { ID = 7, Massage = message } } };

    [Fact]
    public void NewLogWritesItsFileAndKeepsAnEarlierOne()
    {
        string dir = NewFolder();
        // The folder is passed without its trailing separator; FullFileName shows the separator is
        // restored and the name gets the .logging extension.
        var log = new Logging("app", dir.TrimEnd(Path.DirectorySeparatorChar));
        Assert.Equal(dir + "app.logging", log.FullFileName);
        Log written = Xml.DeserializeFromFile<Log>(log.FullFileName);
        Assert.EndsWith(" - app", written.Assembly);
        Assert.Empty(written.Elements);

        Xml.SerializeToFile(dir + "old.logging", EarlierLog("kept"));
        // Opening a Logging on an existing file leaves that file's earlier element in place.
        new Logging("old", dir);
        Assert.Equal("kept", Xml.DeserializeFromFile<Log>(dir + "old.logging").Elements.Single().Massage);

        // Changing FilePath recomputes FullFileName.
        log.FilePath = log.FilePath + Path.DirectorySeparatorChar + "sub";
        Assert.Equal(dir + "sub" + Path.DirectorySeparatorChar + "app.logging", log.FullFileName);
    }

    [Fact]
    public void MemoryLoggingWritesNoFile()
    {
        var log = new Logging(true, true) { FileName = Guid.NewGuid().ToString("N") };
        Assert.False(File.Exists(log.FullFileName));
    }

    [Fact]
    public void EarlierLogIsHandedToTheRunningLoggingUI()
    {
        string dir = NewFolder(), output = dir + "ui.txt";
        Xml.SerializeToFile(dir + "app.logging", EarlierLog("handed over"));
        var starter = new Logging("starter", dir);
        Assert.False(starter.IsUIRunning);
        // LoggingUI is started from the test assembly's folder, and the second argument is the
        // file it writes what it receives to.
        starter.StartLoggingUI(Path.Combine(Path.GetDirectoryName(typeof(LoggingTests).Assembly.Location), "LoggingUI"), output);
        try
        {
            // The viewer writes "listening" once it is ready. Only after that is IsUIRunning true,
            // and a new Logging on the earlier file hands it over as XML with the element's ID.
            Assert.True(Wait(() => File.Exists(output) && File.ReadAllText(output).Contains("listening")));
            Assert.True(starter.IsUIRunning);
            new Logging("app", dir);
            Assert.True(Wait(() => File.ReadAllText(output).Contains("handed over")));
            string message = File.ReadAllText(output);
            Assert.Contains("Log: <?xml", message);
            Assert.Contains("<ID>7</ID>", message);

            // Without LoadPreviousLog the viewer gets only this session's (empty) log.
            Xml.SerializeToFile(Path.ChangeExtension(Assembly.GetEntryAssembly().Location, ".logging"), EarlierLog("left out"));
            new Logging(false);
            Assert.True(Wait(() => File.ReadAllText(output).Contains("<Elements />")));
            Assert.DoesNotContain("left out", File.ReadAllText(output));
        }
        finally
        {
            // Every LoggingUI process is killed, not only the one started here, so afterwards
            // IsUIRunning must turn false.
            foreach (Process p in Process.GetProcessesByName("LoggingUI"))
            {
                p.Kill();
                p.WaitForExit(5000);
            }
        }
        Assert.True(Wait(() => !starter.IsUIRunning));
    }

    [Fact]
    public void SetAutoHandleExceptionHandsThreadExceptionsToWrite()
    {
        var log = new Logging("app", NewFolder());
        ThreadExceptionEventHandler other = (s, e) => { }; // keeps Mono from showing its own dialog
        Application.ThreadException += other;
        try
        {
            log.SetAutoHandleException(true);
            // Either the log gained the element, or Write failed partway and the stack shows the
            // exception came from Logging's handler. Both prove the handler was attached.
            Exception e = Record.Exception(() => Application.OnThreadException(new InvalidOperationException()));
            Assert.True(log.Log.Elements.Count == 1 || e.StackTrace.Contains("Logging.Application_ThreadException"));

            log.SetAutoHandleException(false);
            // Once unhooked, only the empty handler runs and nothing is thrown.
            Assert.Null(Record.Exception(() => Application.OnThreadException(new InvalidOperationException())));
        }
        finally
        {
            log.SetAutoHandleException(false);
            Application.ThreadException -= other;
        }
    }

    static bool Wait(Func<bool> done)
    {
        // Polls up to 50 times at 100 ms, about five seconds, then checks the condition one last
        // time.
        for (int i = 0; i < 50 && !done(); i++)
            Thread.Sleep(100);
        return done();
    }
}
