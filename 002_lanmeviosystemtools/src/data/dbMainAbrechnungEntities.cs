/*
 * Entity Framework context for the billing database, built from the model metadata in its
 * connection string rather than from these classes; each DbSet exposes one entity set of that
 * model.
 */
namespace lanmevio.system.data
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class dbMainAbrechnungEntities : DbContext
    {
        /// <summary>
        /// Takes an entity connection string whose metadata names res://*/Model1.csdl, .ssdl and .msl.
        /// </summary>
        public dbMainAbrechnungEntities(string connectionstring) : base(connectionstring)
        {
    
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Entity Framework calls this only when it would build the model from the classes, so
            // a connection string without the metadata fails here instead of using a differing
            // model.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<sys_UpdateProtocol> sys_UpdateProtocol { get; set; }
        public virtual DbSet<tbl_ExportDataSections> tbl_ExportDataSections { get; set; }
        public virtual DbSet<tblVerfahren> tblVerfahren { get; set; }
        public virtual DbSet<txAbrechnung> txAbrechnung { get; set; }
        public virtual DbSet<txAbrechnungDetail> txAbrechnungDetail { get; set; }
        public virtual DbSet<txGlobal> txGlobal { get; set; }
        public virtual DbSet<txReport> txReport { get; set; }
        public virtual DbSet<txReportDatasource> txReportDatasource { get; set; }
    }
}
