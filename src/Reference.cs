namespace KNmPpr23BD {
    using System.Runtime.InteropServices;
    using System;
    using System.ServiceModel;
    
    
    [ComVisible(true), Guid("DE088481-390A-454F-9A15-CCAC48948AA0"), ClassInterface(ClassInterfaceType.AutoDual), ProgIdAttribute("KNmPpr23BD.KNmPpr23")]
    public class KNmPpr23 : IKNmPpr23, Midas.IAppServer, IDisposable  {
        
        private ServiceReference.IKNmPpr23WCF com;
        
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_host;
        private string g_port;
        
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            object retorno;
            
            try {
                
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                
                if(retorno == null){
                    return DBNull.Value;
                }
                
                return retorno;
                
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                
                if(retorno == null){
                    return DBNull.Value;
                }
                
                return retorno;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) {
            
            object retorno;
            
            if(CommandText == null)
            {
                CommandText = "";
            }

            if(Params is DBNull)
            {
               Params = "";
            }
            object[] varParams;
            if(Params is object[] && Params is DBNull == false)
            {
                varParams = (object[])Params;
            }
            else
            {
                varParams = new object[1];
                varParams[0] = Params;
            }
            
            try {
                
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);
                Params = "";
                return retorno;
            }
            
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data) {
            
            object[] varData;
            
            if(Data is DBNull == false)
            {
                varData = (object[])Data;
            }
            else
            {
                varData = new object[1];
                varData[0] = "";
            }

            try {
                
                return com.AS_DataRequest(ProviderName, varData);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, varData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames() {
            try {
                
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            try {
                
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            try {
                
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            try {
                
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] varVBArrayIN = (object[])p_data_in;
            
                object[] varVBArrayOUT;
                int errRes = com.ProgramLogin(varVBArrayIN, out varVBArrayOUT, out p_txtError);
                p_data_out = varVBArrayOUT;
            
                return errRes;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message; 
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
            
        
        public int Generic(object pDataIN, out object pDataOUT)
        { 
            object[] varpDataIN;
            if(pDataIN is DBNull)
            {
                varpDataIN = new object[1];
                varpDataIN[0] = "";
            }
            else
            {
                varpDataIN = (object[])pDataIN;
            }

            try
            {

                object[] varpDataOUT;
                int erg = com.Generic(varpDataIN, out varpDataOUT);
                pDataOUT = varpDataOUT;
                return erg;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            } 
        }
        
        public System.DateTime BuscarFechaServidor()
        { 
            try
            {
                
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public void ActualizarSalidas(string pStCodProg)
        { 
            try
            {
                
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {  
            try
            {
                object[] varVBArrayIN =  (object[])pArrPrograma;
                
                //Ejecutar el Metodo del Wcf
                object[] varVBArrayOUT;
                com.BuscarPathProgramaArreglo(varVBArrayIN,pStParams,pStTipUsua,pStCodUsua, out varVBArrayOUT);
                
                pDataOUT = varVBArrayOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public int GenerarRMT(object pDataIN)
        {  
            try
            {
                object[] varVBArrayIN =  (object[])pDataIN;

                //Ejecutar el Metodo del Wcf
                return com.GenerarRMT(varVBArrayIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public void AsignaEmpresa(object pDataIN)
        {  
            try
            {
                object[] varVBArrayIN =  (object[])pDataIN;
                 //Ejecutar el Metodo del Wcf
                com.AsignaEmpresa(varVBArrayIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        { 
       

            try
            {
                 object[] varVBArrayIN =  (object[])pDataIN;
                 
                object[] varpDataOUT;
                int erg = com.EjecutarSQL(varVBArrayIN, out varpDataOUT, out pStError);
                pDataOUT = varpDataOUT;
                return erg;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                
                object[] varVBArrayIN =  (object[])pDataIN;
                 
                object[] varpDataOUT;
                
                int erg = com.EjecutarSQL(varVBArrayIN, out varpDataOUT, out pStError);
                
                pDataOUT = varpDataOUT;
                
                return erg;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
    
        public void Set_Appserver(string valueA, string valueB) {

            g_host = valueA;
            g_port = valueB;

            KactusDiscovery.ServiceWrapper<KNmPpr23BD.ServiceReference.IKNmPpr23WCF> wrapper = new KactusDiscovery.ServiceWrapper<KNmPpr23BD.ServiceReference.IKNmPpr23WCF>(valueA, valueB);
            
            if (com != null)
                ((IClientChannel)com).Abort();
            this.com = wrapper.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        
        public void Dispose() {
            if (com != null)
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
        }
    }
}

namespace KNmPpr23BD.ServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmPpr23WCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmPpr23WCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmPpr23WCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/AS_GetRecords", ReplyAction="http://kactus/IKNmPpr23WCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/AS_DataRequest", ReplyAction="http://kactus/IKNmPpr23WCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmPpr23WCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/AS_GetParams", ReplyAction="http://kactus/IKNmPpr23WCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/AS_RowRequest", ReplyAction="http://kactus/IKNmPpr23WCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/AS_Execute", ReplyAction="http://kactus/IKNmPpr23WCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/ProgramLogin", ReplyAction="http://kactus/IKNmPpr23WCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/Generic", ReplyAction="http://kactus/IKNmPpr23WCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmPpr23WCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmPpr23WCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmPpr23WCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/GenerarRMT", ReplyAction="http://kactus/IKNmPpr23WCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmPpr23WCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPpr23WCF/EjecutarSQL", ReplyAction="http://kactus/IKNmPpr23WCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
