/* Stand-in for the vendor's calibration transform library (XRCalTransform): it hands back the
 * curve it is given, unchanged. */
#include <string.h>

void CalTransform(const double *refls, double *result, int count, int space, int isItx1) {
    memcpy(result, refls, sizeof(double) * count);
}
