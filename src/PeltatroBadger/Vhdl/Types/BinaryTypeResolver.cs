/*
 * Works out which result types a binary operator can produce from its two operands. For each type
 * map it asks whether the left and right operands can both be converted to that map's operand
 * types at the parent's width. For each result type it keeps the conversion pair with the smallest
 * total depth. Results are cached until Maps, Left or Right is set, and GetConversions may only be
 * called after ComputePossibleResultTypes has filled the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peltatro.Badger.Vhdl.Types
{
    public class BinaryTypeResolver
    {
        // used for caching the result
        private bool resultIsValid;

        private Dictionary<TypeId, BinaryConversionResult> results;
        private BinaryTypeMap[] maps;

        private ITypedComponent left;
        private ITypedComponent right;
        private ITypedComponent parent;

        public BinaryTypeMap[] Maps
        {
            get { return maps; }
            set { maps = value; resultIsValid = false; }
        }

        public ITypedComponent Left
        {
            get { return left; }
            set { left = value; resultIsValid = false; }
        }

        public ITypedComponent Right
        {
            get { return right; }
            set { right = value; resultIsValid = false; }
        }

        public BinaryTypeResolver(ITypedComponent left, ITypedComponent right,
            ITypedComponent parent, BinaryTypeMap[] maps)
        {
            this.left = left;
            this.right = right;
            this.parent = parent;
            this.maps = maps;

            results = new Dictionary<TypeId, BinaryConversionResult>();
            resultIsValid = false;
        }
        /// <summary>
        /// Returns the chosen left and right conversions for one result type; throws if the cache
        /// is stale or no map produced that type.
        /// </summary>
        public BinaryConversionResult GetConversions(TypeId type)
        {
            if (!resultIsValid)
            {
                throw new Exception("Result is not valid. Must call 'ComputePossibleResultTypes'");
            }

            if (!results.ContainsKey(type))
            {
                throw new Exception("Specified type is not present in results set");
            }

            return results[type];
        }

        private TypeSet createTypeSetResult()
        {
            TypeSet types = new TypeSet();

            foreach (TypeId id in results.Keys)
            {
                if (types.Contains(id))
                    throw new Exception("Type already present in set");

                // Every result type is built at the parent's width with false as the third
                // argument, whatever flag the winning map carried.
                types.Add(Types.CreateType(id, parent.Type.Width, false));
            }

            return types;
        }

        public TypeSet ComputePossibleResultTypes()
        {
            if (resultIsValid)
            {
                return createTypeSetResult();

            }
            else
            {
                // A recompute starts from an empty dictionary, so results from earlier inputs
                // never leak in.
                results = new Dictionary<TypeId, BinaryConversionResult>();

                foreach (BinaryTypeMap map in maps)
                {
                    // The map's target operand type is built at the parent's width. The map's
                    // IgnoreWidthDifference flag goes both to the type builder and to the
                    // conversion search.
                    TypeConversionResult leftConversion = TypeConverter.GetConversion(left.GetPossibleTypes(),
                        Types.CreateType(map.Left, parent.Type.Width, map.IgnoreWidthDifference), left.GezelType, parent.GezelType, map.IgnoreWidthDifference);

                    TypeConversionResult rightConversion = TypeConverter.GetConversion(right.GetPossibleTypes(),
                        Types.CreateType(map.Right, parent.Type.Width, map.IgnoreWidthDifference), right.GezelType, parent.GezelType, map.IgnoreWidthDifference);

                    // If both left and right are okay with value then
                    if (leftConversion != null && rightConversion != null)
                    {
                        // See if we have a conversion set for the result already, if so, check to see how it was converted
                        // if the new conversion would have involved less work (closer to start, then overwite based
                        // on this new smaller distance criterion

                        if (results.ContainsKey(map.Result))
                        {
                            BinaryConversionResult result = results[map.Result];

                            // If the previous conversion was deeper in the tree then override it, using new conversion
                            // with measure: total pass-thoughs to conver from.

                            if (result.LeftConversions.Depth + result.RightConversions.Depth >
                                leftConversion.Depth + rightConversion.Depth)
                            {
                                result.LeftConversions = leftConversion;
                                result.RightConversions = rightConversion;
                                result.Map = map;
                            }

                        }
                        else
                        {
                            // add new possible result to the set
                            results.Add(map.Result, new BinaryConversionResult(leftConversion, rightConversion, map));
                        }
                    }
                }
                // An empty result means no map fits both operands, and resolution fails with an
                // exception rather than returning an empty set.
                if (results.Count == 0)
                {
                    string errorMessage = string.Format("Cannot convert from type {0} to {1}", left.GetPossibleTypes(), right.GetPossibleTypes());
                    throw new Exception(errorMessage);
                }

                resultIsValid = true;

                return createTypeSetResult();
            }
        }


    }
}
