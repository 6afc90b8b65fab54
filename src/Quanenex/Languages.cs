/*
 * LanguageManager maps code n to the value at index n-1.
 */
namespace Quanenex
{
    public enum Languages
    {
        English,
        Indonesian,
        Thailand,
        China,
        Iran
    }
}
