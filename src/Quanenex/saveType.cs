/*
 * Three save modes: NoSave, saveThisState and saveNextState.
 */
namespace Quanenex
{
    public enum saveType
    {
        NoSave,
        saveThisState,
        saveNextState
    }
}
