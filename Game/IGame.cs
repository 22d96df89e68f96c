/*
 * Interface with a fixed COM Guid that exposes the game's settable width and height.
 */
using System.Runtime.InteropServices;

namespace Game
{
    [Guid("4E6D6B9C-EA92-543D-5944-DCB8249B58B6")]
    public interface IGame
    {
        double Width { get; set; }
        double Height { get; set; }
    }
}
