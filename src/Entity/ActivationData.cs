/*
 * Holds one activation record, and its property order matches the column order of the local
 * activation table.
 */
using System;

namespace EC.Activacion.Entity
{
    public class ActivationData
    {
        public string TAX_NUMBER { get; set; }
        public string HOST { get; set; }
        public int ESTADO_ID { get; set; }
        public string PRODUCT_NAME { get; set; }
        public DateTime? FECHA_FIN { get; set; }
    }
}
