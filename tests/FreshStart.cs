using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game keeps its state in statics, so each test runs in a new load of the game, the example
// and the tests, as a new start of the game would begin.
class FreshStart : AssemblyLoadContext
{
    /// <summary>
    /// A collectible context, so Unload in Elsewhere can free the game, example and tests loaded
    /// for one test.
    /// </summary>
    FreshStart() : base(true) { }

    protected override Assembly Load(AssemblyName name)
    {
        // Any other assembly gives null and comes from the default context, so xUnit's types are
        // shared with the runner.
        return name.Name is "Game" or "example" or "tests" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    // Inside the new load it answers false and the test goes on; outside it runs the test there.
    public static bool Elsewhere(object[] args = null, [CallerMemberName] string test = null, [CallerFilePath] string file = null)
    {
        if (GetLoadContext(typeof(FreshStart).Assembly) != Default)
        {
            return false;
        }
        FreshStart context = new FreshStart();
        try
        {
            // The test class is looked up by its file's name, so each test class needs the name of
            // its file and no namespace.
            Type type = context.LoadFromAssemblyName(new AssemblyName("tests")).GetType(Path.GetFileNameWithoutExtension(file));
            type.GetMethod(test).Invoke(Activator.CreateInstance(type), args);
        }
        catch (TargetInvocationException e)
        {
            // Rethrows the test's own exception with its stack, so the failed assertion is
            // reported, not the reflection wrapper.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
        return true;
    }
}
