/*
 * Army orders; EnemyAI checks enemyState against Attack and Defend.
 */
namespace Quanenex
{
    public enum CommandStateCondition
    {
        Attack,
        Defend,
        Retreat
    }
}
