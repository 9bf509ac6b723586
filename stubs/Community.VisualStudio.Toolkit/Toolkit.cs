// Stand-in for Community.VisualStudio.Toolkit, which NuGet does not serve here: the package base
// class, the [Command] attribute and RegisterCommandsAsync, nothing more.
using System;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell;

namespace Community.VisualStudio.Toolkit
{
    /// <summary>
    /// The toolkit's package base: an AsyncPackage that the IDE loads in the background.
    /// </summary>
    public abstract class ToolkitPackage : AsyncPackage
    {
    }

    /// <summary>
    /// Marks a class as the handler of the command with this ID in the package's command table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandAttribute : Attribute
    {
        public CommandAttribute(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }

    public static class ToolkitPackageExtensions
    {
        /// <summary>
        /// The toolkit registers here the handlers that derive from its own command base class. A
        /// [Command] class that adds its menu command itself, as RTX64AttachCommand does in
        /// Initialize, needs nothing more.
        /// </summary>
        public static Task RegisterCommandsAsync(this AsyncPackage package)
        {
            return Task.CompletedTask;
        }
    }
}
