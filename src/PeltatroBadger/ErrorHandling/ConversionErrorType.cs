/*
 * Lists the kinds of conversion error; only type resolution is defined.
 */
namespace Peltatro.Badger.ErrorHandling
{
    public enum ConversionErrorType
    {
        TypeResolveError,
    }
}
