/*
 * Describes a simulated platform as a list of component references. Each reference names a
 * component type by assembly and full type name, plus the address range it occupies. CreateDefault
 * builds such a list from types known at compile time through createReference. The description
 * only holds data: nothing here loads the named types or checks the ranges for overlap or order.
 */
using System.Collections.Generic;

namespace Peltatro.Microblaze.Simulator.Engine {
    public class PlatformDescription {
        #region ComponentReference
        /// <summary>
        /// Plain get/set properties with no validation, so a LowAddress above HighAddress or a null
        /// name is stored as given.
        /// </summary>
        public class ComponentReference {
            #region PrivateFields
            private string assemblyName;
            private string typeName;
            private uint lowAddress;
            /// <summary>
            /// In CreateDefault the high address is one past the last byte, so 0x00000000 to
            /// 0x00010000 spans 65536 bytes.
            /// </summary>
            private uint highAddress; 
            #endregion
            #region PublicProperties
            public string AssemblyName {
                get { return assemblyName; }
                set { assemblyName = value; }
            }

            public string TypeName {
                get { return typeName; }
                set { typeName = value; }
            }

            public uint LowAddress {
                get { return lowAddress; }
                set { lowAddress = value; }
            }

            public uint HighAddress {
                get { return highAddress; }
                set { highAddress = value; }
            }

		#endregion
        } 
			#endregion
			#region PublicProperties
        /// <summary>
        /// The setter replaces the whole list and may set it to null. A new description starts with
        /// an empty list from the field initializer.
        /// </summary>
        public List<ComponentReference> Components {
            get { return components; }
            set { components = value; }
        }
			#endregion
 
        #region PrivateFields
        private List<ComponentReference> components = new List<ComponentReference>(); 
        #endregion
        #region PublicConstructors
        public PlatformDescription() {
        }
        #endregion
        #region PublicMethods
        /// <summary>
        /// The platform a co-simulation runs on unless another is given: 64 KB of RAM from address 0
        /// and the UART Lite at 0x84000000. The simulator adds the slave of a GEZEL model itself, at
        /// the addresses of the model's opbipifslave block.
        /// </summary>
        public static PlatformDescription CreateDefault() {
            PlatformDescription platform = new PlatformDescription();
            // The RAM entry covers 0x10000 bytes starting at 0.
            platform.Components.Add(createReference(typeof(Components.GenericRam.GenericRam), 0x00000000, 0x00010000));
            // The UART entry covers 0x10 bytes, from 0x84000000 up to but not including
            // 0x84000010.
            platform.Components.Add(createReference(typeof(Components.OpbUartLite.OpbUartLite), 0x84000000, 0x84000010));
            return platform;
        }

        /// <summary>
        /// Stores the simple assembly name, without version, and the namespace-qualified type name,
        /// so the type can be named again from strings.
        /// </summary>
        private static ComponentReference createReference(System.Type type, uint lowAddress, uint highAddress) {
            ComponentReference reference = new ComponentReference();
            reference.AssemblyName = type.Assembly.GetName().Name;
            reference.TypeName = type.FullName;
            reference.LowAddress = lowAddress;
            reference.HighAddress = highAddress;
            return reference;
        }
        #endregion
    }
}
