using System.Collections.Generic;

namespace Peltatro.Microblaze.Simulator.Engine {
    /// <summary>
    /// Lists the components attached to the platform, each identified by an assembly and type name
    /// plus an address range.
    /// </summary>
    public class PlatformDescription {
        #region ComponentReference
        public class ComponentReference {
            #region PrivateFields
            private string assemblyName;
            private string typeName;
            private uint lowAddress;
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

            /// <summary>
            /// Compare MemorySpace, where a segment covers LowAddress up to but not including
            /// HighAddress.
            /// </summary>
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
    }
}
