namespace EasyBill.Model.Interfaces
{
    /// <summary>
    /// identifica che l'oggetto è in grado di propagare un messaggio alla sua collection per segnalare che il suo stato è cambiato
    /// </summary>
    interface IData
    {
        /// <summary>
        /// lancia l'evento il cui delegate segnala che un oggetto che implementa questa interfaccia ha subito una modifica che e richiesta dell'utente
        /// </summary>
        /// <param name="source">oggetto sorgente dell'evento</param>
        void FireDataChanged(object source);
    }
}
