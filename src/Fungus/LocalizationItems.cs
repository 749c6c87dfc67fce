namespace Fungus
{
}
