/*
 * Stand-in for SDCDll.dll, the native device-description (DD) engine behind the SDC module
 * (SDCModule.*): outside code that cannot be had, and a renderer. It answers as that engine does
 * with no device description loaded. StartSDCDLL opens a device for the identity handed in, but no
 * DD is loaded for it, so every item lookup fails, lists come back empty and item queries give
 * FAILURE, NULL, 0 or false. The callbacks the module registers are kept until deregistered.
 * Objects the module constructs (references, menu items and trees, bit strings, value variants,
 * publishers, lists) are small holders that keep what is set on them and are freed by their
 * destruct call. Only the entry points the managed code calls are here.
 * Built by stubs/native/native.targets into libSDCDll.so. Wide strings would be UTF-16.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SUCCESS 0
#define FAILURE 1
#define ZERO(p) do { if (p) memset((p), 0, sizeof(*(p))); } while (0)

/* SDCMacro start results */
#define START_SDCDLL_SUCCESS 0x00000000u
#define SDCDLL_GENERATE_COMMUNICATION_SUPPORT_ERROR 0x00000100u
#define START_SDCDLL_ERROR 0x00001000u

/* DeviceStatus */
#define DS_OFFLINE 0
#define DS_ONLINE 1

typedef void (*sdc_callback)(void);

typedef struct { void *DeviceManager, *CurrentDevice, *CommunicationSupport, *MethodSupport, *CmdDispatcher; } SDCDLL;
typedef struct {
    uint16_t wManufacturer, wDeviceType;
    uint8_t cUniversalRev, cDeviceRev, cSoftwareRev, cHardwareRev, cZeroFlags, PollAddr;
    uint8_t cReqPreambles, cRespPreambles, cMaxDevVars, cExtDevStatus, cInternalFlags;
    uint16_t wCfgChngCnt;
    uint32_t dwDeviceId;
} DeviceIdentity;
typedef struct { int32_t xPoint, yPoint; } ControlPoint;
typedef struct { ControlPoint DrawSize, LeftTopPosition; int32_t canvasWidth, rowWidth; } LeafData;
typedef struct { int32_t parentStyle; uint8_t inPopMenu, inMethDlg, inReview, dlgInPath, wndInPath, tblInPath, expTblDlg, grpDepthHit; } MenuHist;
typedef struct { int32_t IsReadOnly, IsNoLabel, IsNoUnit, IsInLine, IsDisplayValue, IsReview; } MenuObjectBoolAttribute;

/* Every object the module constructs: what is set on it is kept for the getters. */
typedef struct {
    MenuHist history;
    int32_t drawAs;
    void *reference;
    void *qualifier;
    uint64_t bits;
    LeafData leaf;
    uint64_t symbolID;
    int32_t subIndex, itemType;
    int32_t valueType;      /* ValueVarientType; invalid (0) as no value is ever loaded */
    sdc_callback publish;
} Holder;

static void *new_holder(void) { return calloc(1, sizeof(Holder)); }
static int32_t free_holder(void *p) { free(p); return SUCCESS; }

/* Registered callbacks, kept as the module registers them. */
enum {
    CB_IS_APP_COMM_ENABLED, CB_DISABLE_APP_COMM, CB_ENABLE_APP_COMM, CB_SYSTEM_SLEEP, CB_NOTIFY_UI_UPDATE,
    CB_EXTEND_TAB, CB_COMM_STATUS, CB_DEVICE_STATUS,                                    /* module */
    CB_SEND_COMMAND, CB_OPERATING_INFO,                                                 /* once */
    CB_COMM_RETRY, CB_COMM_ERROR_CODE, CB_ERROR_CODE, CB_HOST_NO_RESPONSE, CB_ABNORMAL_STATUS, /* comm */
    CB_CLOSE_METHOD_DIALOG, CB_VARIABLE_CHANGE_WARNING, CB_CONSTRUCT_METHOD_DIALOG, CB_CONSTRUCT_METHOD_MENU,
    CB_SHOW_METHODS_DATA, CB_UI_IMAGE_SIZE, CB_UI_STRING_SIZE, CB_METHOD_EXECUTING,     /* method */
    CB_GENERAL_LOG,                                                                     /* log */
    CB_COUNT
};
static sdc_callback callbacks[CB_COUNT];

static int32_t keep(int slot, sdc_callback cb) { callbacks[slot] = cb; return cb != NULL; }
static int32_t drop(int first, int last) { int i; for (i = first; i <= last; i++) callbacks[i] = NULL; return 1; }

/* The engine: one device at a time, opened by StartSDCDLL. */
static struct { DeviceIdentity identity; int32_t open; } device;
static char device_manager, cmd_dispatcher, comm_support, method_support;
static int32_t support_enabled, update_period = 500, threads_paused;
static uint32_t log_flags;

static int is_device(void *p) { return p == (void *)&device && device.open; }

/* ---- Relations.cs (VALDENOR.SDC) ---- */
void PermitLog(uint32_t logFlag) { log_flags = logFlag; }

/* ---- SDCModule.cs ---- */
uint32_t StartSDCDLL(SDCDLL *currentSDCDLL, const void *DDlanguageCode, const void *DDLibraryPath, DeviceIdentity deviceID)
{
    if (currentSDCDLL == NULL) return START_SDCDLL_ERROR;
    memset(currentSDCDLL, 0, sizeof(*currentSDCDLL));
    /* Without a send-command callback the engine cannot reach the device. */
    if (callbacks[CB_SEND_COMMAND] == NULL) return SDCDLL_GENERATE_COMMUNICATION_SUPPORT_ERROR;
    device.identity = deviceID;
    device.open = 1;
    currentSDCDLL->DeviceManager = &device_manager;
    currentSDCDLL->CurrentDevice = &device;
    currentSDCDLL->CommunicationSupport = &comm_support;
    currentSDCDLL->MethodSupport = &method_support;
    currentSDCDLL->CmdDispatcher = &cmd_dispatcher;
    return START_SDCDLL_SUCCESS;
}
int32_t CloseSDCDLL(void) { int32_t was = device.open; device.open = 0; return was; }
void EnableSupportModules(int32_t isEnableSupportModules) { support_enabled = isEnableSupportModules; }
void SetUpdatePeriodStatic(int32_t updatePeriod) { update_period = updatePeriod; }
void PauseSDCMainThreads(void) { threads_paused = 1; }
void ContinueSDCMainThreads(void) { threads_paused = 0; }
int32_t DeregisterModuleSupport(void) { return drop(CB_IS_APP_COMM_ENABLED, CB_DEVICE_STATUS); }
int32_t DeregisterCommSupport(void) { drop(CB_SEND_COMMAND, CB_OPERATING_INFO); return drop(CB_COMM_RETRY, CB_ABNORMAL_STATUS); }
int32_t DeregisterThreadSupport(void) { return 1; }
int32_t DeregisterMethodSupport(void) { return drop(CB_CLOSE_METHOD_DIALOG, CB_METHOD_EXECUTING); }
int32_t DeregisterLogSupport(void) { return drop(CB_GENERAL_LOG, CB_GENERAL_LOG); }
int32_t DeregisterFileSupport(void) { return 1; }
int32_t RegisterIsAppCommunicationEnabledSyncEventHandler(sdc_callback cb) { return keep(CB_IS_APP_COMM_ENABLED, cb); }
int32_t RegisterSendCommandSyncEventHandler(sdc_callback cb) { return keep(CB_SEND_COMMAND, cb); }
int32_t RegisterNotifyUIUpdateAsyncEventHandler(sdc_callback cb) { return keep(CB_NOTIFY_UI_UPDATE, cb); }
int32_t RegisterDisableAppCommunicationRequestSyncEventHandler(sdc_callback cb) { return keep(CB_DISABLE_APP_COMM, cb); }
int32_t RegisterEnableAppCommunicationRequestSyncEventHandler(sdc_callback cb) { return keep(CB_ENABLE_APP_COMM, cb); }
int32_t RegisterHandleCommRetrySyncEventHandler(sdc_callback cb) { return keep(CB_COMM_RETRY, cb); }
int32_t RegisterNotifyCommErrorResponseCodeSyncEventHandler(sdc_callback cb) { return keep(CB_COMM_ERROR_CODE, cb); }
int32_t RegisterNotifyErrorResponseCodeSyncEventHandler(sdc_callback cb) { return keep(CB_ERROR_CODE, cb); }
int32_t RegisterNotifyHostNoResponseSyncEventHandler(sdc_callback cb) { return keep(CB_HOST_NO_RESPONSE, cb); }
int32_t RegisterNotifyUIAbnormalDeviceStatusSyncEventHandler(sdc_callback cb) { return keep(CB_ABNORMAL_STATUS, cb); }
int32_t RegisterNotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler(sdc_callback cb) { return keep(CB_EXTEND_TAB, cb); }
int32_t RegisterUpdateUICommStatusAsyncEventHandler(sdc_callback cb) { return keep(CB_COMM_STATUS, cb); }
int32_t RegisterUpdateUIDeviceStatusAsyncEventHandler(sdc_callback cb) { return keep(CB_DEVICE_STATUS, cb); }
int32_t RegisterSDCModuleOperatingInfoEventHandler(sdc_callback cb) { return keep(CB_OPERATING_INFO, cb); }
int32_t RegisterSystemSleepEventHandler(sdc_callback cb) { return keep(CB_SYSTEM_SLEEP, cb); }
int32_t RegisterCloseMethodDialogSyncEventHandler(sdc_callback cb) { return keep(CB_CLOSE_METHOD_DIALOG, cb); }
int32_t RegisterVariableChangeWarningSyncEventHandler(sdc_callback cb) { return keep(CB_VARIABLE_CHANGE_WARNING, cb); }
int32_t RegisterConstructMethodDialogSyncEventHandler(sdc_callback cb) { return keep(CB_CONSTRUCT_METHOD_DIALOG, cb); }
int32_t RegisterConstructMethodMenuSyncEventHandler(sdc_callback cb) { return keep(CB_CONSTRUCT_METHOD_MENU, cb); }
int32_t RegisterShowMethodsDataSyncEventHandler(sdc_callback cb) { return keep(CB_SHOW_METHODS_DATA, cb); }
int32_t RegisterGetUIImageSizeSyncEventHandler(sdc_callback cb) { return keep(CB_UI_IMAGE_SIZE, cb); }
int32_t RegisterGetUIStringSizeSyncEventHandler(sdc_callback cb) { return keep(CB_UI_STRING_SIZE, cb); }
int32_t RegisterNotifyMethodExecutingEventHandler(sdc_callback cb) { return keep(CB_METHOD_EXECUTING, cb); }
int32_t RegisterGeneralLogEventHandler(sdc_callback cb) { return keep(CB_GENERAL_LOG, cb); }

/* ---- the device (SDCDeviceInterface.cs) ---- */
int32_t SDChCddbDeviceGetDeviceStatus(void *currentDevice) { return is_device(currentDevice) ? DS_ONLINE : DS_OFFLINE; }
int32_t SDChCddbDeviceIsCmdDispatchReady(void *currentDevice) { return is_device(currentDevice); }
int32_t SDChCddbDeviceIsMethodReadyToClose(void *currentDevice) { return is_device(currentDevice); }
int32_t SDChCddbDeviceDeleteDeviceStatusArray(void *deviceStatusArrayPtr, int32_t allocateSize) { free(deviceStatusArrayPtr); return SUCCESS; }

/* ---- holders ---- */
void *SDCCValueVarientConstruct(void) { return new_holder(); }
int32_t SDCCValueVarientDestruct(void *valueVarientPtr) { return free_holder(valueVarientPtr); }
int32_t SDCCValueVarientGetValueType(void *valueVarientPtr) { return valueVarientPtr ? ((Holder *)valueVarientPtr)->valueType : 0; }
int32_t SDCCValueVarientIsValid(void *valueVarientPtr) { return valueVarientPtr && ((Holder *)valueVarientPtr)->valueType != 0; }
void *SDChCreferenceConstruct(int32_t deviceHandle) { return new_holder(); }
void SDChCreferenceDestruct(void *targethCreference) { free(targethCreference); }
void SDChCreferenceSetReference(void *hCreferencePtr, uint64_t symbolID, int32_t subIndex, int32_t relateItemType)
{
    Holder *h = hCreferencePtr;
    if (h) { h->symbolID = symbolID; h->subIndex = subIndex; h->itemType = relateItemType; }
}
void *SDChCreferenceListConstruct(void *currentDevice) { return new_holder(); }
void SDChCreferenceListDestruct(void *hCreferencListPtr) { free(hCreferencListPtr); }
int32_t SDCDeleteCStringArray(void *p) { free(p); return SUCCESS; }
int32_t SDCDeleteCString(void *p) { free(p); return SUCCESS; }
int32_t SDCDeleteTempValueArray(void *p) { free(p); return SUCCESS; }
int32_t SDCDeleteTempPtrArray(void *p) { free(p); return SUCCESS; }
int32_t SDCDeleteWStringPtr(void *p) { free(p); return SUCCESS; }
int32_t SDCDeleteTstringArrayPtr(void *p) { free(p); return SUCCESS; }
int32_t SDCDeleteWchartArray(void *p) { free(p); return SUCCESS; }
int32_t SDCDeletehCEnumList(void *p) { free(p); return SUCCESS; }
int32_t SDCDeleteTriadList(void *p) { free(p); return SUCCESS; }
int32_t SDCDeleteSourceMemberArray(void *p, int32_t memberArraySize) { free(p); return SUCCESS; }
void *SDCConstructSubscribeList(void) { return new_holder(); }
void SDCDestructSubscribeList(void *subscribeList) { free(subscribeList); }
void *SDChCmenuItemConstruct(int32_t deviceHandle) { return new_holder(); }
int32_t SDChCmenuItemGetDrawAs(void *menuItemPtr) { return menuItemPtr ? ((Holder *)menuItemPtr)->drawAs : 0; }
void SDChCmenuItemGetHistory(void *menuItemPtr, MenuHist *targetMenuHistory)
{
    if (targetMenuHistory == NULL) return;
    if (menuItemPtr) *targetMenuHistory = ((Holder *)menuItemPtr)->history; else ZERO(targetMenuHistory);
}
void *SDChCmenuItemGetRef(void *menuItemPtr) { return menuItemPtr ? ((Holder *)menuItemPtr)->reference : NULL; }
void SDChCmenuItemSetDrawAs(void *menuItemPtr, int32_t drawStyle) { if (menuItemPtr) ((Holder *)menuItemPtr)->drawAs = drawStyle; }
void SDChCmenuItemSetHistory(void *hCmenuItemPtr, MenuHist *ObjectHistory) { if (hCmenuItemPtr && ObjectHistory) ((Holder *)hCmenuItemPtr)->history = *ObjectHistory; }
void SDChCmenuItemSetQualifier(void *hCmenuItemPtr, void *hCbitStringPtr) { if (hCmenuItemPtr) ((Holder *)hCmenuItemPtr)->qualifier = hCbitStringPtr; }
void SDChCmenuItemSetReference(void *hCmenuItemPtr, void *hCreferencePtr) { if (hCmenuItemPtr) ((Holder *)hCmenuItemPtr)->reference = hCreferencePtr; }
void *SDChCmenuItemListConstruct(void) { return new_holder(); }
void SDChCmenuItemListDestruct(void *menuItemListPtr) { free(menuItemListPtr); }
void *SDCMenuTreeConstructWithDeviceHandle(int32_t DeviceHandle) { return new_holder(); }
void *SDCMenuTreeConstructWithMenuTreePointer(void *hCmenuTreePtr)
{
    Holder *h = new_holder();
    if (h && hCmenuTreePtr) *h = *(Holder *)hCmenuTreePtr;
    return h;
}
void SDCMenuTreeDesctruct(void *hCmenuTreePtr) { free(hCmenuTreePtr); }
void SDCMenuTreeGetLeafData(void *menuTreePtr, LeafData *destinationLeafData)
{
    if (destinationLeafData == NULL) return;
    if (menuTreePtr) *destinationLeafData = ((Holder *)menuTreePtr)->leaf; else ZERO(destinationLeafData);
}
void SDCCopyMenuTreeToLeafData(LeafData *destinationData, void *sourceMenuTree) { SDCMenuTreeGetLeafData(sourceMenuTree, destinationData); }
void SDCCopyLeafDataToMenuTree(void *destinationMenuTreePtr, LeafData sourceLeafData) { if (destinationMenuTreePtr) ((Holder *)destinationMenuTreePtr)->leaf = sourceLeafData; }
void SDCCopyMenuTreeToMenuTree(void *destinationMenuTree, void *sourceMenuTree)
{
    if (destinationMenuTree && sourceMenuTree) *(Holder *)destinationMenuTree = *(Holder *)sourceMenuTree;
}
void *SDCSubAndPubConstruct(sdc_callback publishTransferSyncEvent)
{
    Holder *h = new_holder();
    if (h) h->publish = publishTransferSyncEvent;
    return h;
}
void SDCSubAndPubDestruct(void *SDCSubAndPubPtr) { free(SDCSubAndPubPtr); }
void *SDChCbitStringConstruct(int32_t deviceHandle) { return new_holder(); }
void SDChCbitStringDestruct(void *targethCbitStringPtr) { free(targethCbitStringPtr); }
void SDChCbitStringGetBitString(void *hCbitStringPtr, uint64_t *bitStringClass) { if (bitStringClass) *bitStringClass = hCbitStringPtr ? ((Holder *)hCbitStringPtr)->bits : 0; }
void SDChCbitStringSetBitString(void *hCbitStringPtr, uint64_t bitStringValue) { if (hCbitStringPtr) ((Holder *)hCbitStringPtr)->bits = bitStringValue; }

/* ---- everything that needs a loaded device description: none is loaded ---- */

/* ValueVarient.cs */
void *SDCCValueVarientGetFormattedIntConstValue(void *valueVarientPtr, void **holdCStringPtr) { return NULL; }
void *SDCCValueVarientGetFormattedVeryLongValue(void *valueVarientPtr, void **holdCStringPtr) { return NULL; }
void *SDCCValueVarientGetFormattedFloatConstValue(void *valueVarientPtr, void **holdCStringPtr) { return NULL; }
void *SDCCValueVarientGetStringValue(void *valueVarientPtr) { return NULL; }
void *SDCCValueVarientGetWideStringValue(void *valueVarientPtr) { return NULL; }
uint32_t SDCCValueVarientGetVariableSymbolID(void *valueVarientPtr) { return 0; }
int32_t SDCCValueVarientIsZero(void *valueVarientPtr) { return 0; }

/* SDChCitemBaseInterface.cs */
int32_t SDChCobjectGetDeviceHandle(void *hCobjectPtr) { return 0; }
void *SDChCobjectGetDeviceService(void *hCobjectPtr) { return NULL; }
int32_t SDChCitemBaseGetType(void *targetItem) { return 0; }
uint32_t SDChCitemBaseGetID(void *targethCitemBasePtr) { return 0; }
int32_t SDChCitemBaseLabel(void *hCitemBasePtr, void **labelDataPtr, void **holdWstringPtr) { ZERO(labelDataPtr); ZERO(holdWstringPtr); return FAILURE; }
int32_t SDChCitemBaseAcquireMenuItemPtrListOverLoad(void *targetItemPtr, int32_t DDitemType, MenuHist *parentHistory, void **ptrOfTempPtrArray, int32_t *sizeOfTempPtrArry, void *menuItemList) { ZERO(ptrOfTempPtrArray); ZERO(sizeOfTempPtrArry); return FAILURE; }
int32_t SDChCitemBaseHelp(void *hCitemBasePtr, void **HelpDataPtr, void **holdWstringPtr) { ZERO(HelpDataPtr); ZERO(holdWstringPtr); return FAILURE; }
int32_t SDChCitemBaseIsValid(void *hCitemBasePtr) { return 0; }
int32_t SDChCitemBaseIsDynamic(void *hCitemBasePtr) { return 0; }
int32_t SDChCitemBaseIsReadOnly(void *hCitemBasePtr) { return 0; }
int32_t SDChCitemBaseIsVariable(void *hCitemBasePtr) { return 0; }
void SDChCitemBaseMakeStale(void *hCitemBasePtr) { }
int32_t SDChCitemBaseDoPreEditActions(void *hCitemBasePtr) { return FAILURE; }
int32_t SDChCitemBaseDoPostEditActions(void *hCitemBasePtr) { return FAILURE; }

/* SDChCeditDisplayInterface.cs */
int32_t SDChCeditDisplayIsChanged(void *hCeditDisplayPtr) { return 0; }
int32_t SDChCEnumProcureStringList(void *hCEnumPtr, void **StringArrayPtr, int32_t *StringArraySize, void **hCenumListPtr) { ZERO(StringArrayPtr); ZERO(StringArraySize); ZERO(hCenumListPtr); return FAILURE; }
int32_t SDChCeditDisplayAquireEditList(void *hCeditDisplayPtr, void **hCVarPtrArrayPtr, int32_t *hCVarPtrArraySize) { ZERO(hCVarPtrArrayPtr); ZERO(hCVarPtrArraySize); return FAILURE; }
int32_t SDChCeditDisplayAquireDisplayList(void *hCeditDisplayPtr, void **hCVarPtrArrayPtr, int32_t *hCVarPtrArraySize) { ZERO(hCVarPtrArrayPtr); ZERO(hCVarPtrArraySize); return FAILURE; }

/* SDChCreferenceInterface.cs */
int32_t SDChCreferenceGetItemLabel(void *hCreferencePtr, void **labelStringData, int32_t *isValidLabel, void **helpStringData, void **holdLabelStringPtr, void **holdHelpStringPtr) { ZERO(labelStringData); ZERO(isValidLabel); ZERO(helpStringData); ZERO(holdLabelStringPtr); ZERO(holdHelpStringPtr); return FAILURE; }
int32_t SDChCreferenceResolveExpression(void *referencePtr, void *valueVarientPtr) { return FAILURE; }
int32_t SDChCreferenceListGetIType(void *hCreferenceListPtr, int32_t index) { return 0; }
int32_t SDChCreferenceListResolveID(void *hCreferenceListPtr, int32_t index, void **hCitemBasePtr) { return FAILURE; }

/* SDCGeneralInterface.cs */
int32_t SDCCFormatTypeToControlType(int32_t typeInUnicode) { return 0; }
int32_t SDCSubscribeListAddMember(void *subscribeList, void *hCitembasePtr) { return 0; }

/* SDChCimageItemInterface.cs */
int32_t SDCGethCframeList(void *currentDevice, int32_t imageIndex, void **hCFramePtrArray, int32_t *hCFramePtrArraySize) { ZERO(hCFramePtrArray); ZERO(hCFramePtrArraySize); return FAILURE; }
int32_t SDCGethCframe(void *currentDevice, int32_t hCimageIndex, const void *languageCode, void **targethCframePtr) { ZERO(targethCframePtr); return FAILURE; }
int32_t SDChCimageItemGetLinkItem(void *hCImageItemPtr, void **imageLinkItem) { return FAILURE; }
int32_t SDChCimageItemGetLinkString(void *hCimageItemPtr, void **linkString) { ZERO(linkString); return FAILURE; }
int32_t SDChCimageItemGetImageIndex(void *hCimageItemPtr) { return 0; }
int32_t SDChCimageItemIsLinkString(void *hCimageItemPtr) { return 0; }
void *SDChCframeGetLanguageCode(void *hCframePtr, void **holdCstringPtr) { ZERO(holdCstringPtr); return NULL; }
uint32_t SDChCframeGetSize(void *hCframePtr) { return 0; }
void *SDChCframeGetData(void *hCframePtr) { return NULL; }

/* SDChCaxisInterface.cs */
int32_t SDChCaxisGetMinValueInDouble(void *hCaxisPtr, double *axisMinValue) { return FAILURE; }
int32_t SDChCaxisGetMaxValueInDouble(void *hCaxisPtr, double *axisMaxValue) { return FAILURE; }
int32_t SDChCaxisGetUnitString(void *hCaxisPtr, void **unitStringData, void **wstringHoldPtr) { ZERO(unitStringData); ZERO(wstringHoldPtr); return FAILURE; }
int32_t SDChCaxisIsLogarithmic(void *hCaxisPtr) { return 0; }

/* SDChCgridInterface.cs */
uint32_t SDChCitemBaseGetItemID(void *hCitemBasePtr) { return 0; }
int32_t SDChCgridGetHeight(void *hCgridPtr, uint32_t *height) { ZERO(height); return FAILURE; }
int32_t SDChCgridGetWidth(void *hCgridPtr, uint32_t *width) { ZERO(width); return FAILURE; }
int32_t SDChCgridGetHandling(void *hCgridPtr, uint64_t *handling) { ZERO(handling); return FAILURE; }
int32_t SDChCgridGetOrient(void *hCgridPtr, int32_t *orient) { ZERO(orient); return FAILURE; }
int32_t SDChCgridGetVectorList(void *hCgridPtr, void **hCvectorPtrArray, int32_t *hCvectorArraySize) { ZERO(hCvectorPtrArray); ZERO(hCvectorArraySize); return FAILURE; }
void *SDChCgridGetGridColumnList(void *hCvectorPtr) { return NULL; }
int32_t SDChCgridGetGridColumnListSize(void *hCgridColumnListPtr) { return 0; }
void *SDChCgridGetGridColumnListElement(void *hCgridColumnListPtr, int32_t index) { return NULL; }
void *SDChCgridGetGridVectorListElement(void *hCvectorPtr, int32_t index) { return NULL; }
void *SDChCgridGetHeaderString(void *hCvectorPtr) { return NULL; }

/* SDCDeviceInterface.cs */
int32_t SDChCddbDeviceGetExtendDeviceStatus(void *currentDevice, void **deviceStatusArray, int32_t *deviceStatusBitCount, int32_t *allocateSize) { ZERO(deviceStatusArray); ZERO(deviceStatusBitCount); ZERO(allocateSize); return 0; }
int32_t SDChCddbDeviceGetItemBySymbolNumber(void *currentDevice, uint32_t symbolID, void **returnedItemPointer) { return FAILURE; }
int32_t SDChCddbDeviceGetStandardCommStatus(void *currentDevice) { return 0; }
int32_t SDChCddbDeviceGetStandardDeviceStatus(void *currentDevice) { return 0; }
int32_t SDChCddbDeviceGetDeviceName(void *currentDevice, void **nameDataPtr, void **holdWstringPtr) { ZERO(nameDataPtr); ZERO(holdWstringPtr); return FAILURE; }
void SDChCddbDeviceCommitUIChanges(void *currentDevice) { }
void SDChCddbDeviceCommitUIOneChange(void *currentDevice, void *hCVarPtr) { }
void SDChCddbDeviceAbortUIChanges(void *currentDevice) { }
void SDChCddbDeviceDoIdle(void *currentDevice) { }
int32_t SDChCddbDeviceIsVariablesChanged(void *currentDevice) { return 0; }
int32_t SDChCddbDeviceIsMethodExecuting(void *currentDevice) { return 0; }
int32_t SDChCddbDeviceRead(void *currentDevice, void **variablesArray, int32_t arraySize) { return FAILURE; }
int32_t SDChCddbDeviceServiceReads(void *currentDevice) { return 0; }
int32_t SDChCddbDeviceSubscribe(void *currentDevice, int32_t *returnHandle, void *subscribeList, void *sdcSubAndPubPtr, uint32_t cycleTime, int32_t cyclesPerPublish) { return FAILURE; }
int32_t SDChCddbDeviceUnsubscribe(void *currentDevice, int32_t handle) { return FAILURE; }
int32_t SDChCddbDeviceStaleCmd48Status(void *currentDevice) { return FAILURE; }
int32_t SDChCddbDeviceStaleActiveVariables(void *currentDevice) { return FAILURE; }
int32_t SDChCddbDeviceRefreshActiveVariableList(void *currentDevice, void **variableArray, int32_t variableArraySize) { return FAILURE; }
int32_t SDChCddbDevicePublish(void *currentDevice, uint32_t updatePeriod) { return FAILURE; }
void *SDChCdeviceSrvcNewPsuedoMenu(void *deviceService, void *hCmenuItemPtr) { return NULL; }

/* SDChCVarInterface.cs */
int32_t SDChCVarIsChanged(void *hCVarPtr) { return 0; }
int32_t SDChCVarIsWriteOnly(void *hCVarPtr) { return 0; }
int32_t SDChCVarIsLocal(void *hCVarPtr) { return 0; }
int32_t SDChCVarIsPassword(void *hCVarPtr) { return 0; }
int32_t SDChCVarIsLoopWarningVariable(void *hCVarPtr) { return 0; }
int32_t SDChCVarGetEditFormatInfo(void *hCvarPtr, int32_t *maxChars, int32_t *decimalLimit, void **wstringDataPtr, void **holdWStringPtr) { return 0; }
void SDChCVarGetEditValueString(void *hCVarPtr, void **wstringDataPtr, void **holdWStringPtr) { }
int32_t SDChCVarGetUnitString(void *hCVarPtr, void **stringDataPtr, void **wstringPtr) { return FAILURE; }
uint32_t SDChCVarGetUnitVariableID(void *hCVarPtr) { return 0; }
int32_t SDChCVarGetDataState(void *hCVarPtr) { return 0; }
uint32_t SDChCVarGetWAORelationID(void *hCVarPtr) { return 0; }
int32_t SDChCVarGetWriteStatus(void *hCVarPtr) { return 0; }
void SDChCVarGetValidDisplayValueString(void *hCVarPtr, void **stringDataPtr, void **holdWStringPtr) { ZERO(stringDataPtr); ZERO(holdWStringPtr); }
int32_t SDChCVarDoRefreshActions(void *hCVarPtr) { return FAILURE; }
void SDChCVarGetAttributeClass(void *hCVarPtr, void **hCattrClassPtr) { }
void SDChCVarSetDisplayUIntValue(void *hCVarPtr, uint32_t valueToSet) { }
int32_t SDChCVarSetDisplayUIntValueWithErrorCode(void *hCVarPtr, uint32_t valueToSet) { return FAILURE; }
int32_t SDChCVarSetDisplayValueString(void *hCVarPtr, const void *editValue) { return FAILURE; }
int32_t SDChCVarSetWaveformPointValueString(void *hCVarPtr, const void *editValue) { return FAILURE; }
void SDChCVarSetWriteStatus(void *hCVarPtr, int32_t newStatus) { }
int32_t SDChCVarCancelIt(void *hCVarPtr) { return 0; }
int32_t SDChCVarVariableType(void *hCVarPtr) { return 0; }
uint32_t SDChCVarVariableSize(void *hCVarPtr) { return 0; }
int32_t SDChCBitEnumProcureString(void *hCBitEnumPtr, uint32_t stringMask, void **targetStringDataPtr, void **holdWstringPtr) { ZERO(targetStringDataPtr); ZERO(holdWstringPtr); return FAILURE; }
int32_t SDChCBitEnumGetDisplayBoolValue(void *hCBitEnumPtr, uint32_t valueMask) { return 0; }
uint32_t SDChCBitEnumGetDisplayUIntValue(void *hCbitEnumPtr) { return 0; }
void SDChCBitEnumSetDisplayIntValue(void *hCBitEnumPtr, int32_t setValue, uint32_t valueMask) { }
int32_t SDChCEnumProcureDataList(void *hCEnumPtr, void **enumDataArray, int32_t *enumDataArraySize, void **hCenumListPtr) { ZERO(enumDataArray); ZERO(enumDataArraySize); ZERO(hCenumListPtr); return FAILURE; }
void *SDChCindexGetDisplayValue(void *hCindexPtr, void **indexStringPtr) { return NULL; }
int32_t SDChCindexGetAllIndexStringArray(void *hCindexPtr, void **holdTempArrayPtr, void **holdCStringArrayPtr, int32_t *stringArraySize) { return FAILURE; }
int32_t SDChCindexGetAllIndexDataArray(void *hCindexPtr, void **enumDataArray, int32_t *enumDataArraySize, void **triadListPtr) { ZERO(enumDataArray); ZERO(enumDataArraySize); ZERO(triadListPtr); return FAILURE; }

/* SDChCmenuInterface.cs */
int32_t SDChCmenuAquireTree(void *targethCbaseItem, void *hCmenuTreePtr, MenuHist *parentHistory, uint32_t targetID) { return 0; }
int32_t SDChCmenuGetStyle(void *targetMenu) { return 0; }
void SDChCmenuSetStyle(void *hCmenuPtr, int32_t toSetStyle) { }
void SDChCmenuItemCopyBoolAttribute(void *sourceMenuObject, MenuObjectBoolAttribute *destinationAttributeStruct) { ZERO(destinationAttributeStruct); }
int32_t SDCMenuTreeGetBranchListSize(void *hCmenuTreePtr) { return 0; }
void *SDCMenuTreeGetSubMenuTree(void *parentMenuTreePtr, int32_t branchListIndex) { return NULL; }
int32_t SDCMenuTreeGetIndex(void *menuTreePtr) { return 0; }
void SDCMenuTreeSetCanvas(void *hCmenuTreePtr) { }

/* SDCItemLabelInterface.cs */
int32_t SDCVariableGetLabel(void *currentDevice, uint32_t itemID, void **labelPtr) { ZERO(labelPtr); return FAILURE; }
int32_t SDChCcollectionGetLabel(void *hCcollectionPtr, void **labelPtr) { ZERO(labelPtr); return FAILURE; }
int32_t SDChCvariableListGetLabel(void *hCvariableListPtr, void **labelPtr) { ZERO(labelPtr); return FAILURE; }
int32_t SDChCwaoGetVariableList(void *hCwaoPtr, void **ptrArray, int32_t *ptrArraySize) { ZERO(ptrArray); ZERO(ptrArraySize); return FAILURE; }

/* SDChCgraphInterface.cs */
int32_t SDChCgraphGetWaveformList(void *currentDevice, void *hCgraphPtr, void **hCwaveformPtrArray, int32_t *hCwaveformPtrArraySize) { ZERO(hCwaveformPtrArray); ZERO(hCwaveformPtrArraySize); return FAILURE; }
int32_t SDChCgraphGetCycleTime(void *hCgraphPtr, uint32_t *cycleTime) { ZERO(cycleTime); return FAILURE; }
int32_t SDChCgraphGetHeight(void *hCgraphPtr, uint32_t *height) { ZERO(height); return FAILURE; }
int32_t SDChCgraphGetWidth(void *hCgraphPtr, uint32_t *width) { ZERO(width); return FAILURE; }
int32_t SDChCwaveformDoInitialActions(void *hCwaveformPtr) { return FAILURE; }
int32_t SDChCwaveformDoRefreshActions(void *hCwaveformPtr) { return FAILURE; }
int32_t SDChCwaveformDoExitActions(void *hCwaveformPtr) { return FAILURE; }
int32_t SDChCwaveformGetCurrentYReference(void *hCwaveformPtr, void *hCreferenceListPtr) { return FAILURE; }
int32_t SDChCwaveformGetCurrentXReference(void *hCwaveformPtr, void *hCreferenceListPtr) { return FAILURE; }
int32_t SDChCwaveformGetHandling(void *hCwaveformPtr, uint64_t *handling) { return FAILURE; }
int32_t SDChCwaveformGetLineColor(void *hCwaveformPtr, uint32_t *waveformColor) { ZERO(waveformColor); return FAILURE; }
int32_t SDChCwaveformGetLineType(void *hCwaveformPtr) { return 0; }
int32_t SDChCwaveformGetWaveformType(void *hCwaveformPtr) { return 0; }
int32_t SDChCwaveformGetPointList(void *hCwaveformPtr, void **pointValueArray, int32_t *pointValueListSize, void *subscribeList, int32_t *subscribeListSize) { ZERO(pointValueArray); ZERO(pointValueListSize); ZERO(subscribeListSize); return FAILURE; }
int32_t SDChCwaveformGetNewPointList(void *hCwaveformPtr, void **pointValueArray, int32_t *pointValueListSize, void *subscribeList, int32_t *subscribeListSize) { ZERO(pointValueArray); ZERO(pointValueListSize); ZERO(subscribeListSize); return FAILURE; }
int32_t SDChCwaveformGetKeyPoints(void *hCwaveformPtr, void **pointValueArray, int32_t *pointValueListSize, void *subscribeList, int32_t *subscribeListSize) { ZERO(pointValueArray); ZERO(pointValueListSize); ZERO(subscribeListSize); return FAILURE; }
void *SDChCwaveformGetYAxis(void *hCwaveformPtr) { return NULL; }
int32_t SDChCwaveformIsEmphasis(void *hCwaveformPtr) { return 0; }
int32_t SDChCwaveformIsThisAPoint(void *hCwaveformPtr, uint32_t symbolID) { return 0; }
void SDChCwaveformMarkDynamicStale(void *hCwaveformPtr) { }

/* SDChCAttributeInterface.cs */
void SDChCAttributeProcure(void *hCAttributePtr, void **noTypePointer) { }

/* SDChCchartIntereface.cs */
int32_t SDChCchartGetSourceList(void *currentDevice, void *hCchartPtr, void **hCsourcePtrArray, int32_t *hCsourceArraySize) { ZERO(hCsourcePtrArray); ZERO(hCsourceArraySize); return FAILURE; }
int32_t SDChCchartGetChartType(void *hCchartPtr) { return 0; }
int32_t SDChCchartGetCycleTime(void *hCchartPtr, uint32_t *cycleTime) { ZERO(cycleTime); return FAILURE; }
int32_t SDChCchartGetLength(void *hCchartPtr, int32_t *lengthInMilliseconds) { ZERO(lengthInMilliseconds); return FAILURE; }
int32_t SDChCchartGetHeight(void *hCchartPtr, uint32_t *height) { ZERO(height); return FAILURE; }
int32_t SDChCchartGetWidth(void *hCchartPtr, uint32_t *width) { ZERO(width); return FAILURE; }
int32_t SDChCsourceDoInitialActions(void *hCsourcePtr) { return FAILURE; }
int32_t SDChCsourceDoRefreshActions(void *hCsourcePtr) { return FAILURE; }
int32_t SDChCsourceDoExitActions(void *hCsourcePtr) { return FAILURE; }
int32_t SDChCsourceGetLineColor(void *hCsourcePtr, uint32_t *sourceColor) { ZERO(sourceColor); return FAILURE; }
int32_t SDChCsourceGetMemberListInVariableList(void *currentDevice, void *hCsourcePtr, void **memberArrayPtr, int32_t *memberArraySize) { ZERO(memberArrayPtr); ZERO(memberArraySize); return FAILURE; }
int32_t SDChCsourceGetLineType(void *hCsourcePtr) { return 0; }
void *SDChCsourceGetYAxis(void *hCsourcePtr) { return NULL; }
int32_t SDChCsourceIsEmphasis(void *hCsourcePtr) { return 0; }

/* SDCDrawMethod.cs */
int32_t SDChCddbDeviceExecuteMethod(void *currentDevice, uint32_t methodSymbolID) { return FAILURE; }

/* SDCDraw.cs */
void SDCDrawBaseFillItemIndex(void *rRef, int32_t *itemIndex) { }
uint32_t SDCDrawBaseFillSymbolID(void *rRef, void **m_pItem, uint32_t *m_symblID) { ZERO(m_pItem); return 0; }
void SDCDrawBaseFillDDItemReference(void *rRef, void **m_pItemRef) { }

/* SDCDrawDialog.cs */
int32_t SDCMethodMenuDataConstruct(void *currentMethodCall) { return 0; }
int32_t SDCMethodMenuDataDestruct(void *currentMethodCall) { return 0; }
int32_t SDCMethodMenuDataGetButtonsName(void *showData, void **stringArrayPtr, int32_t *stringArraySize, void **holdTempStringArray) { ZERO(stringArrayPtr); ZERO(stringArraySize); ZERO(holdTempStringArray); return FAILURE; }
void SDCMethodMenuDataSetClickedButton(void *inputData, int32_t clickedButton) { }
int32_t SDCMethodMenuDataTriggerEvent(void *currentMethodCall) { return 0; }
int32_t SDCMethodMenuDataGetSymbolID(void *showData) { return 0; }

/* SDCDrawBit.cs */
int32_t SDCDrawBitIsBitValueChanged(void *hCBitEnumPtr, int32_t bitValueMask) { return 0; }
void *SDCDrawBitGetHelp(void *hCVarPtr, int32_t bitValueMask, void **wstringHoldPtr) { ZERO(wstringHoldPtr); return NULL; }

/* SDCMethodDialogData.cs */
int32_t SDCMethodDialogDataConstruct(void *hCmethodCallPtr) { return 0; }
int32_t SDCMethodDialogDataDestruct(void *hCmethodCallPtr) { return 0; }
int32_t SDCMethodDialogDataEditBoxOnChar(void *hCmethodCallPtr, int32_t nChar, const void *editBoxText, int32_t nFirstPos, int32_t nLastPos, int32_t textLength) { return 0; }
int32_t SDCMethodDialogDataGetCurrentComboSelection(void *showData, void *hCmethodCallPtr) { return 0; }
int32_t SDCMethodDialogDataGetComboList(void *showData, void **stringArrayPtr, int32_t *stringArraySize, void **holdTempStringArray, void **valueArrayPtr, int32_t *valueArraySize) { ZERO(stringArrayPtr); ZERO(stringArraySize); ZERO(holdTempStringArray); ZERO(valueArrayPtr); ZERO(valueArraySize); return FAILURE; }
int32_t SDCMethodDialogDataGetComboType(void *showData) { return 0; }
void *SDCMethodDialogDataGetEditBoxValue(void *currentMethodCall, void *showData, void **holdTempCStringPtr, int32_t *maxChars, int32_t *decimalLimit) { ZERO(holdTempCStringPtr); return NULL; }
void *SDCMethodDialogDataGetMethodName(void *hCmethodCallPtr) { return NULL; }
void *SDCMethodDialogDataGetMethodHelp(void *hCmethodCallPtr) { return NULL; }
int32_t SDCMethodDialogDataGetShowType(void *showData) { return 0; }
void *SDCMethodDialogDataGetTextMessage(void *showData) { return NULL; }
void SDCMethodDialogDataInitialButtonStatus(void *currentMethodCall, void *showData, int32_t *isNextButtonEnable, int32_t *isAbortButtonEnable) { }
int32_t SDCMethodDialogDataIsDynamicDisplay(void *showData) { return 0; }
int32_t SDCMethodDialogDataIsPassword(void *showData) { return 0; }
int32_t SDCMethodDialogDataIsReadOnly(void *showData) { return 0; }
int32_t SDCMethodDialogDataIsUserAcknowledge(void *showData) { return 0; }
int32_t SDCMethodDialogDataIsMethodAborted(void *currentMethodCall) { return 0; }
int32_t SDCMethodDialogDataIsMethodAbortedSignalToUI(void *showData) { return 0; }
int32_t SDCMethodDialogDataOnAbortButton(void *hCmethodCallPtr) { return 0; }
int32_t SDCMethodDialogDataOnNextButton(void *hCmethodCallPtr) { return 0; }
int32_t SDCMethodDialogDataValidateAndUpdateEditBoxValue(void *currentMethodCall, void *showData, const void *editboxText, void **errorString, void **holdCStringPtr) { return 0; }
int32_t SDCMethodDialogDataValidateAndUpdateComboBoxValue(void *currentMethodCall, void *showData, int32_t comboSelectionIndex) { return 0; }
