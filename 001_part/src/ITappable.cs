public interface ITappable
{
}
