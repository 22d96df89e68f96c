namespace Game.Input
{
    public sealed partial class PointerSample : IPointerPointClass
    {
    }
}
