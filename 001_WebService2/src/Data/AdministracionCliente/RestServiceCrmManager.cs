using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WebService2.Model.AdministracionCliente;
using WebService2.Model.Comun;

namespace WebService2.Data.AdministracionCliente
{
    /// <summary>
    /// Las llamadas al CRM que usa la aplicacion; cada una es una ruta del API REST.
    /// </summary>
    public class RestServiceCrmManager
    {
        #region Atributos
        private readonly RestServiceCrm restService;
        #endregion

        #region Constructores
        public RestServiceCrmManager(RestServiceCrm pRestService)
        {
            restService = pRestService;
        }
        #endregion

        #region Autorizacion
        public async Task<ResultadoModel> GetIngresar(string pUsuario, string pPassword)
        {
            ResultadoModel vResultado = await restService.PostAsync<ResultadoModel>("api/autenticacion/ingresar",
                new { Usuario = pUsuario, Password = pPassword });
            if (vResultado != null && vResultado.EsValido && vResultado.DatosAdicionales.ContainsKey("Token"))
                restService.Token = vResultado.DatosAdicionales["Token"].ToString();
            return vResultado;
        }

        public Task<List<TitularesContratoModel>> GetIngresarCI(string pCi)
            => restService.GetAsync<List<TitularesContratoModel>>($"api/titulares/ci/{Uri.EscapeDataString(pCi)}");

        public Task<List<TitularesContratoModel>> GetObtieneTitularesAsyn(string pNumeroContrato)
            => restService.GetAsync<List<TitularesContratoModel>>($"api/titulares/contrato/{Uri.EscapeDataString(pNumeroContrato)}");

        public Task<List<UsuarioModel>> GetObtenerUsuarioAsyn(string pIdPersona)
            => restService.GetAsync<List<UsuarioModel>>($"api/usuarios/{Uri.EscapeDataString(pIdPersona)}");

        public Task<DatosClienteModel> GetObtenerDatosClienteAsyn(string pIdPersona)
            => restService.GetAsync<DatosClienteModel>($"api/clientes/{Uri.EscapeDataString(pIdPersona)}");

        public Task<ResultadoModel> GetRegistrarClienteAsyn(string pIdPersona, string pDato, string pTipo)
            => restService.PostAsync<ResultadoModel>("api/usuarios/registrar", new { IdPersona = pIdPersona, Dato = pDato, Tipo = pTipo });

        public Task<ResultadoModel> GetSolicitarCodigoAsyn(string pIdPersona, string pTipo, string pCelular, string pEmpresa)
            => restService.PostAsync<ResultadoModel>("api/codigos/solicitar", new { IdPersona = pIdPersona, Tipo = pTipo, Celular = pCelular, Empresa = pEmpresa });

        public Task<ResultadoModel> GetRenovarCodigoAsyn(string pIdPersona, string pTipo, string pCelular, string pEmpresa)
            => restService.PostAsync<ResultadoModel>("api/codigos/renovar", new { IdPersona = pIdPersona, Tipo = pTipo, Celular = pCelular, Empresa = pEmpresa });

        public Task<ResultadoModel> GetVerificarCodigoAsyn(long pIdClave, string pCodigo)
            => restService.PostAsync<ResultadoModel>("api/codigos/verificar", new { IdClave = pIdClave, Codigo = pCodigo });

        public Task<ResultadoModel> GetCambiarPasswordAsyn(string pUsuario, string pPassword)
            => restService.PostAsync<ResultadoModel>("api/usuarios/password", new { Usuario = pUsuario, Password = pPassword });

        public Task<ResultadoModel> GetOlvidePassword(string pUsuario)
            => restService.PostAsync<ResultadoModel>("api/usuarios/olvide", new { Usuario = pUsuario });

        public Task<ResultadoModel> GetActualizarComunicacionAsyn(string pIdPersona, string pTipo, string pValor)
            => restService.PostAsync<ResultadoModel>("api/clientes/comunicacion", new { IdPersona = pIdPersona, Tipo = pTipo, Valor = pValor });

        public Task<ResultadoModel> RegistrarDispositivoApp(DispositivoModel pDispositivo)
            => restService.PostAsync<ResultadoModel>("api/dispositivos", pDispositivo);
        #endregion

        #region Contratos y pagos
        #endregion

        #region Pagos en linea
        #endregion

        #region Consultas publicas
        #endregion
    }
}
