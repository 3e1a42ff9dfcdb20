// Stands in for the platform's file picker: the user picks the file that DATAVIEWER_OPEN_FILE names; unset, the pick is cancelled.
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Maui.Storage;

namespace DataViewer.Host
{
    public class NamedFilePicker : IFilePicker
    {
        /// <summary>
        /// The picked file. MAUI reads it in platform code (FileBase.PlatformOpenReadAsync, internal),
        /// so the file type is built here as a platform's is: a FileResult that opens its path.
        /// </summary>
        static readonly Type pickedFile = PickedFileType();

        /// <summary>
        /// Makes this picker FilePicker.Default, as a platform's start does (SetDefault is internal).
        /// </summary>
        public static void Register() =>
            typeof(FilePicker).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, [new NamedFilePicker()]);

        public Task<FileResult> PickAsync(PickOptions options = null)
        {
            string path = Environment.GetEnvironmentVariable("DATAVIEWER_OPEN_FILE");
            return Task.FromResult(path == null ? null : (FileResult)Activator.CreateInstance(pickedFile, Path.GetFullPath(path)));
        }

        public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var file = await PickAsync(options);
            return file == null ? [] : [file];
        }

        public static Task<Stream> OpenRead(string path) => Task.FromResult<Stream>(File.OpenRead(path));

        static Type PickedFileType()
        {
            var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("PickedFiles"), AssemblyBuilderAccess.Run,
                [new CustomAttributeBuilder(typeof(System.Runtime.CompilerServices.IgnoresAccessChecksToAttribute).GetConstructor([typeof(string)]), [typeof(FileBase).Assembly.GetName().Name])]);
            var type = assembly.DefineDynamicModule("PickedFiles").DefineType("PickedFile", TypeAttributes.Public, typeof(FileResult));
            var il = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, [typeof(string)]).GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Call, typeof(FileResult).GetConstructor([typeof(string)]));
            il.Emit(OpCodes.Ret);
            var read = type.DefineMethod("PlatformOpenReadAsync", MethodAttributes.Assembly | MethodAttributes.Virtual | MethodAttributes.HideBySig, typeof(Task<Stream>), Type.EmptyTypes);
            il = read.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(FileBase).GetProperty(nameof(FileBase.FullPath)).GetMethod);
            il.Emit(OpCodes.Call, typeof(NamedFilePicker).GetMethod(nameof(OpenRead)));
            il.Emit(OpCodes.Ret);
            type.DefineMethodOverride(read, typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic));
            return type.CreateType();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Read by the runtime: the assembly it marks may reach the named assembly's internal members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    class IgnoresAccessChecksToAttribute(string assemblyName) : Attribute
    {
        public string AssemblyName => assemblyName;
    }
}
