/*
 * The default interfaces of the input classes. The game calls the classes themselves, so these
 * name the classes' kind and hold no members.
 */
namespace Game.Input
{
    public interface IKeyPadManagerClass { }
    public interface IKeyboardStateClass { }
    public interface IPointerManagerClass { }
    public interface IPointerPointClass { }
}
