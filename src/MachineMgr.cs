/*
 * Archivable module that owns the shared id generator. OnLoad creates the generator, and Serialize
 * and Deserialize pass the archive stream to it, so OnLoad must run before Deserialize.
 */
using System.IO;
using Cyrivan.ArchiveNs;

public class MachineMgr : ArchivableModule<MachineMgr>
{
    #region Public members
    public Cyrivan.IdGenerator IdGenerator { get; private set; }
    #endregion

    #region Model Interface
    protected override void OnLoad()
    {
		base.OnLoad();
		// The generator is built with 9000 as its constructor argument, and it is replaced on
		// every load.
		IdGenerator = new Cyrivan.IdGenerator(9000);
    }
    protected override void Deserialize(BinaryReader r)
    {
        IdGenerator.Deserialize(r);
    }
    protected override void Serialize(BinaryWriter w)
    {
        IdGenerator.Serialize(w);
    }
    #endregion
}
