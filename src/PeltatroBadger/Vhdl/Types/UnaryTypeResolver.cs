using System;
using System.Collections.Generic;

namespace Peltatro.Badger.Vhdl.Types
{
    /// <summary>
    /// Picks result types for a unary operator from its type maps, the counterpart of
    /// BinaryTypeResolver. For each result type it keeps the shortest conversion of the operand.
    /// Results take the width of the parent's GezelType.
    /// </summary>
    public class UnaryTypeResolver
    {
        private TypeSet childTypes;
        private GezelType childGezelType;
        private GezelType parentGezelType;
        private UnaryTypeMap[] maps;
        private Dictionary<TypeId, UnaryConversionResult> results;

        public UnaryTypeResolver(TypeSet childTypes, GezelType childGezelType, GezelType parentGezelType, UnaryTypeMap[] maps)
        {
            this.childTypes = childTypes;
            this.childGezelType = childGezelType;
            this.parentGezelType = parentGezelType;
            this.maps = maps;
        }

        /// <summary>
        /// Valid only after ComputePossibleResultTypes; throws for a type not in the result set.
        /// </summary>
        public UnaryConversionResult GetConversions(TypeId type)
        {
            if (results == null)
                throw new Exception("Result is not valid. Must call 'ComputePossibleResultTypes'");
            if (!results.ContainsKey(type))
                throw new Exception("Specified type is not present in results set");
            return results[type];
        }

        public TypeSet ComputePossibleResultTypes()
        {
            int width = parentGezelType.Width;

            if (results == null)
            {
                results = new Dictionary<TypeId, UnaryConversionResult>();
                foreach (UnaryTypeMap map in maps)
                {
                    TypeConversionResult conversion = TypeConverter.GetConversion(childTypes,
                        Types.CreateType(map.Child, width), childGezelType, parentGezelType, false);
                    if (conversion == null)
                        continue;

                    if (!results.ContainsKey(map.Result))
                        results.Add(map.Result, new UnaryConversionResult(conversion, map));
                    else if (results[map.Result].ChildConversions.Depth > conversion.Depth)
                        results[map.Result] = new UnaryConversionResult(conversion, map);
                }
            }

            TypeSet types = new TypeSet();
            foreach (TypeId id in results.Keys)
                types.Add(Types.CreateType(id, width));
            return types;
        }
    }
}
