/*
 * Lists the five states a plant field can be in.
 */
namespace Entities
{
    public enum PlantFieldState
    {
        Idle,
        Growing,
        Bugging,
        Broken,
        Ripe
    }
}
