/// <summary>
/// Ways an agent can cross an off-mesh link: teleport, normal speed, parabola.
/// </summary>
public enum OffMeshLinkMoveMethod
{
    Teleport,
    NormalSpeed,
    Parabola
}
