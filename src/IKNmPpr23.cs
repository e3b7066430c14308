/*
 * Declares the COM-visible contract whose implementing class forwards each call over a WCF
 * channel; Set_Appserver must run first, since it creates that channel.
 */
namespace KNmPpr23BD
{
    using System.Runtime.InteropServices;
    using System;
    using System.ServiceModel;
    

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("48189309-49E1-4E91-81A4-A55F3B94F7CE")]
    public interface IKNmPpr23
    {
        void Set_Appserver(string valueA, string valueB);
    
        /// <summary>
        /// Input must be an object array; the class keeps it for reconnecting, and treats a result
        /// of 1 as a failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        System.DateTime BuscarFechaServidor();
        
        void ActualizarSalidas(string pStCodProg);
        
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        
        int GenerarRMT(object pDataIN);
        
        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
