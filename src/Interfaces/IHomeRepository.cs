/*
 * Declares no members, so any class can implement it.
 */
namespace PlataformaOnline.Interfaces
{
    public interface IHomeRepository
    {
    }
}
