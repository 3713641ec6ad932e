/* Stand-in for dracodec_unity (the native Draco mesh decoder DracoDecoder P/Invokes). No package served here
   decodes Draco: every mesh is refused (DecodeDracoMesh answers -1), so DracoDecoder.DecodeMesh adds no mesh
   and GltfMeshLoader reports the primitive as an error. The other calls find nothing. */
#include <stddef.h>

int DecodeDracoMesh(const unsigned char *data, int length, void **mesh) { *mesh = NULL; return -1; }
void ReleaseDracoMesh(void **mesh) { *mesh = NULL; }
void ReleaseDracoAttribute(void **attribute) { *attribute = NULL; }
void ReleaseDracoData(void **data) { *data = NULL; }
int GetAttribute(void *mesh, int index, void **attribute) { return 0; }
int GetAttributeByType(void *mesh, int type, int index, void **attribute) { return 0; }
int GetAttributeByUniqueId(void *mesh, int id, void **attribute) { return 0; }
int GetMeshIndices(void *mesh, void **data) { return 0; }
int GetAttributeData(void *mesh, void *attribute, void **data) { return 0; }
