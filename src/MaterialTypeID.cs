public enum MaterialTypeID
{
	SharedMaterial,
	InstancedMaterial
}
