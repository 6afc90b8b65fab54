namespace Quanenex
{
    /// <summary>
    /// Normal is the same common rank as Biasa.
    /// </summary>
    public enum CharacterRank
    {
        Biasa,
        Langka,
        Lagenda,
        Jawara,
        Normal = Biasa
    }
}
