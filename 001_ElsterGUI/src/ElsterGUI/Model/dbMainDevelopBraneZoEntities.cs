/*
 * Entity Framework database-first context that exposes the tables and views this program reads and
 * writes as DbSet properties. The mapping is not built from these classes: it comes from the model
 * named in the connection string, and OnModelCreating refuses any attempt to build one in code.
 * Each instance tracks the entities it loads, so windows that keep one context share its change
 * tracking.
 */
namespace ElsterGUI.Model
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class dbMainDevelopBraneZoEntities : DbContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework look up the connection string of that name in
        /// the application configuration file.
        /// </summary>
        public dbMainDevelopBraneZoEntities()
            : base("name=dbMainDevelopBraneZoEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Entity Framework calls this only when it tries to derive the model in code; throwing
            // stops a mismatched model from being used silently.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<tbl_ausschuettung> tbl_ausschuettung { get; set; }
        public virtual DbSet<tblAdressen> tblAdressen { get; set; }
        public virtual DbSet<tblAnrede> tblAnrede { get; set; }
        public virtual DbSet<tblVerfahren> tblVerfahren { get; set; }
        public virtual DbSet<txElsterLogSent> txElsterLogSent { get; set; }
        public virtual DbSet<txElsterSentAnmeldungen> txElsterSentAnmeldungen { get; set; }
        public virtual DbSet<txElsterSentLStBs> txElsterSentLStBs { get; set; }
        public virtual DbSet<vefSchuldner> vefSchuldner { get; set; }
        public virtual DbSet<vwxElsterErledigt> vwxElsterErledigt { get; set; }
        public virtual DbSet<vwxElsterGesendet> vwxElsterGesendet { get; set; }
        public virtual DbSet<vwxElsterSendungen> vwxElsterSendungen { get; set; }
        /// <summary>
        /// Takes a full connection string or configuration name, so the same model can point at
        /// another database.
        /// </summary>
        public dbMainDevelopBraneZoEntities(string connectionstring) : base(connectionstring)
        {
    
        }
    }
}
