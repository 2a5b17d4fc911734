namespace App.Resources
{
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class ResourceStrings
    {
        /// <summary>
        /// Cached manager for the embedded "App.Resources.ResourceStrings" resources; it stays null
        /// until the Manager getter first builds it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Culture override for resource lookups; it stays null until a caller assigns Culture, and
        /// this class never sets it itself.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager Manager
        {
            get
            {
                // Whether a new manager is built depends entirely on this helper's result;
                // otherwise the cached instance is returned unchanged.
                if (global::BitSetHelpers.StringLookup.IsSameObject<object, object>(resourceMan, null, 282, 314))
                {
                    // The manager is bound to the assembly that holds ResourceStrings, so lookups
                    // read the resources embedded there.
                    resourceMan = new global::System.Resources.ResourceManager("App.Resources.ResourceStrings", global::StringTable.GetAssemblyOfType<global::System.Type>(typeof(ResourceStrings), 320, 267));
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The class is sealed and this constructor is not public, so no other type creates
        /// instances; everything is reached through static members.
        /// </summary>
        private protected ResourceStrings()
        {
        }

        /// <summary>
        /// Runs once, before the first use of any static member, so the resolver is initialised
        /// before Manager or any helper runs.
        /// </summary>
        static ResourceStrings()
        {
            global::TeldeRix.Network.TRWMemoryStream.InitializeResolver();
        }

        /// <summary>
        /// The value must be a string: other types fail the cast, and null throws when Length is
        /// read.
        /// </summary>
        internal static int GetLength<T0>(T0 value, int key1, int key2)
        {
            return ((string)(object)value).Length;
        }

        internal static void WriteBlock<T0>(T0 stream, byte[] buffer, int offset, int count, int key1, int key2) where T0 : global::System.IO.FileStream
        {
            stream.Write(buffer, offset, count);
        }

        internal static long GetPosition<T0>(T0 stream, char key1, char key2) where T0 : global::System.IO.Stream
        {
            return stream.Position;
        }

        internal static void WriteChunk<T0>(T0 stream, byte[] buffer, int offset, int count, int key1, int key2) where T0 : global::System.IO.Stream
        {
            stream.Write(buffer, offset, count);
        }

        /// <summary>
        /// A null text passes the cast as null, and Encoding.GetBytes then throws
        /// ArgumentNullException.
        /// </summary>
        internal static byte[] EncodeText<T0, T1>(T1 encoding, T0 text, int key1, int key2) where T0 : class where T1 : global::System.Text.Encoding
        {
            return encoding.GetBytes((string)(object)text);
        }

        internal static void CloseStream<T0>(T0 stream, char key1, short key2) where T0 : global::System.IO.Stream
        {
            stream.Close();
        }

        /// <summary>
        /// Returns true for both null and "", so callers can skip empty text without a separate
        /// null check.
        /// </summary>
        internal static bool IsBlank<T0>(T0 text, int key1, short key2) where T0 : class
        {
            return string.IsNullOrEmpty((string)(object)text);
        }

        /// <summary>
        /// Formats with the current culture, so 42 with format "D4" gives "0042".
        /// </summary>
        internal static string FormatValue<T0>(ref int value, T0 format, short key1, char key2) where T0 : class
        {
            return value.ToString((string)(object)format);
        }

        internal static global::System.Globalization.DateTimeFormatInfo GetDateTimeFormat<T0>(T0 culture, short key1, int key2) where T0 : global::System.Globalization.CultureInfo
        {
            return culture.DateTimeFormat;
        }
    }
}
