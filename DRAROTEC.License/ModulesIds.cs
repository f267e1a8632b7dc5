/*
 * Holds five module identifiers as compile-time integer constants, numbered consecutively from 0
 * to 4.
 */
namespace DRAROTEC.License
{
    public class ModulesIds
    {
        public const int DAT_MODULE_ID = 0;
        public const int US2RO_MODULE_ID = 1;
        public const int RICARAUTO_MODULE_ID = 2;

        public const int CREAXMLFE_MODULE_ID = 3;
        public const int INVIAXMLFE_MODULE_ID = 4;
    }
}
