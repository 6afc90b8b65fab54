/*
 * Two sides of a battle: Player and Enemy.
 */
namespace Quanenex
{
    public enum CharacterSide
    {
        Player,
        Enemy
    }
}
