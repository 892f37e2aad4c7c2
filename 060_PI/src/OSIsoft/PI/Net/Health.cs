namespace OSIsoft.PI.Net
{
}
