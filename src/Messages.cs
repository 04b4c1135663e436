/*
 * Returns fixed prompt strings from a table, using the MESSAGE value as the row and AppConfig.lang
 * as the column.
 */
using UnityEngine;

public static class Messages {
    // Format: [MESSAGE, LANG] = text
    static readonly string[,] messages = new string[,] { 
											{ "Seleccione un automovil", string.Empty },
											{ "Seleccione un modelo", string.Empty },
											{ "Seleccione una carrocería", string.Empty },
											{ "Seleccione una medida", string.Empty }														
													};

    public static string localize(MESSAGE _message) {
        // Both casts index the table directly, so a value beyond the four rows or two columns
        // throws IndexOutOfRangeException.
        return messages[(int)_message, (int)AppConfig.lang];
    }
    
}
