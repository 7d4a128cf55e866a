/*
 * Holds two text fields for one row that ListaAdapter displays.
 */
using System;


namespace BrileNex
{
    public class Lista
    {
        public String campo1 { get; set; }
        public String campo2 { get; set; }
    }
}
