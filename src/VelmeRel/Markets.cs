/*
 * Lists the stores this code can sell through, of which there is only Charkhoone.
 */
namespace VelmeRel
{
    public enum Markets
    {
        Charkhoone
    }
}
