/*
 * Loads an embedded image from the calling assembly, building the resource name from the given
 * type's namespace plus the file name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;

namespace Peltatro.Toad.Application.Controls
{
    public static class GraphicsLoader
    {
        public static Image LoadImage(Type type, string name)
        {
            Assembly calling = Assembly.GetCallingAssembly();
            // For type Peltatro.Toad.Application.Controls.X and name "a.png", the resource read is
            // Peltatro.Toad.Application.Controls.a.png.
            int lastDot=type.FullName.LastIndexOf('.');
            string namespaceName=
                type.FullName.Substring(0,lastDot);

            Stream stream = calling.GetManifestResourceStream(namespaceName+"."+name);
            return Image.FromStream(stream);
        }
    }
}
