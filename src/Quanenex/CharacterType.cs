/*
 * Unit roles; Collector shares Miner's value, so they compare equal.
 */
namespace Quanenex
{
    public enum CharacterType
    {
        Pilot,
        Miner,
        Fighter,
        Ranger,
        Giant,
        Armored,
        Collector = Miner
    }
}
