namespace SelbeLia.FB
{
}
