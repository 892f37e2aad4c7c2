/*
 * Twenty fields are numbered from 0, and Unknown is 0, so an unset field reads as Unknown.
 */
namespace OSIsoft.PI.Net
{
	public enum FilterField
	{
		Unknown,
		Name,
		Description,
		Flags,
		Id,
		InvalidFlags,
		Type,
		Identity,
		Principal,
		PrincipalName,
		ApplicationName,
		Domain,
		NetworkHost,
		IPAddress,
		Netmask,
		OSUser,
		Access,
		Group,
		Owner,
		Security
	}
}
